// Stand-in for the social-network share service behind the game's SocialHandler façade, written
// from the game's calls. Nothing is posted: the share is printed.
using UnityEngine;

public static class SocialHandler
{
	public class ShareData
	{
		public string name;
		public string link;
		public string caption;
		public string description;

		public override string ToString()
		{
			return string.Format("name: {0}, link: {1}, caption: {2}, description: {3}", name, link, caption, description);
		}
	}

	public static void Initialize()
	{
		Debug.Log("Social share ready");
	}

	public static void FacebookShare(ShareData data)
	{
		Debug.Log("Facebook share: " + data);
	}
}
