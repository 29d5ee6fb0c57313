// Stand-in for the ShareSDK plugin (namespace cn.sharesdk.unity3d), written from the game's calls
// (ShareInstance). Nothing is posted: ShowPlatformList prints what would be shared and answers
// through shareHandler, Success when the shared image file exists and Fail otherwise.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace cn.sharesdk.unity3d
{
	public enum PlatformType
	{
		WeChat,
		WeChatMoments
	}

	public enum ResponseState
	{
		Begin,
		Success,
		Fail,
		Cancel
	}

	public enum ContentType
	{
		Auto,
		Text,
		Image
	}

	public class ShareContent
	{
		internal string text;
		internal string title;
		internal string url;
		internal string imageUrl;
		internal string thumbImageUrl;
		internal ContentType shareType;
		internal readonly Dictionary<PlatformType, ShareContent> customized = new Dictionary<PlatformType, ShareContent>();

		public void SetText(string text) { this.text = text; }
		public void SetTitle(string title) { this.title = title; }
		public void SetUrl(string url) { this.url = url; }
		public void SetImageUrl(string imageUrl) { this.imageUrl = imageUrl; }
		public void SetThumbImageUrl(string thumbImageUrl) { this.thumbImageUrl = thumbImageUrl; }
		public void SetShareType(ContentType shareType) { this.shareType = shareType; }
		public void SetShareContentCustomize(PlatformType platform, ShareContent content) { customized[platform] = content; }

		public override string ToString()
		{
			return string.Format("{0}: text \"{1}\", title \"{2}\", url {3}, image {4}, thumb {5}", shareType, text, title, url, imageUrl, thumbImageUrl);
		}
	}

	public class ShareSDK : MonoBehaviour
	{
		public delegate void EventHandler(int reqID, ResponseState state, PlatformType type, Hashtable result);

		public EventHandler shareHandler;

		int lastRequest;

		// Platforms null offers every platform that has content of its own, else WeChat; the
		// first offered one is taken.
		public void ShowPlatformList(PlatformType[] platforms, ShareContent content, int x, int y)
		{
			if (platforms == null || platforms.Length == 0)
				platforms = content.customized.Count > 0 ? content.customized.Keys.ToArray() : new[] { PlatformType.WeChat };
			PlatformType platform = platforms[0];
			ShareContent shared;
			if (!content.customized.TryGetValue(platform, out shared))
				shared = content;
			Debug.Log(string.Format("ShareSDK: platform list ({0}) at {1},{2}; sharing to {3}: {4}",
				string.Join(", ", platforms), x, y, platform, shared));

			var result = new Hashtable();
			ResponseState state = ResponseState.Success;
			if (string.IsNullOrEmpty(shared.imageUrl) || !File.Exists(shared.imageUrl))
			{
				state = ResponseState.Fail;
				result["error_code"] = 1;
				result["error_msg"] = "image not found: " + shared.imageUrl;
			}
			Debug.Log("ShareSDK: share " + state);
			if (shareHandler != null)
				shareHandler(++lastRequest, state, platform, result);
		}
	}
}
