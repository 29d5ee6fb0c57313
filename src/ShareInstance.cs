/*
 * Shares a full-screen capture through ShareSDK. Start publishes this component in the static
 * Instance and routes share results to ShareResultHandler. waitShare waits two seconds and calls
 * ReadlyShare, which sets the path to Share.png under persistentDataPath. CaptureByRect then grabs
 * the screen at the end of a frame, writes the PNG and calls OnClickShare1, which builds image
 * content for WeChat and WeChat Moments and opens the platform list at the screen centre.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;


public class ShareInstance : MonoBehaviour {

	public  cn.sharesdk.unity3d.ShareSDK ssdk = null;
	public static ShareInstance Instance;
	public GameObject Share;
	private bool share =false;


	// Use this for initialization
	void Start () {

		Instance = this;
		// The ShareSDK component must be on the same game object, because Start looks it up here
		// and sets its handler.
		ssdk = this.gameObject.GetComponent<cn.sharesdk.unity3d.ShareSDK>();

		ssdk.shareHandler = ShareResultHandler;



	}
	

	// Update is called once per frame
	void Update () {
	
	}


	private string mFileName = string.Empty;

	IEnumerator  ShareScreenShotShare(float time) 
	{

			mFileName = Application.persistentDataPath + "/Share.png";

		Debug.Log(mFileName);
		

			
			yield return new WaitForSeconds(0.0001f);



		// The rectangle covers the whole screen in pixels, so the saved image matches the current
		// resolution.
		StartCoroutine(CaptureByRect(new Rect(0, 0, (float)Screen.width, (float)Screen.height), mFileName));



		
		Debug.Log("准备进入分享");
		
		yield return new WaitForSeconds(0.01f);




	
	}




	IEnumerator  CaptureByRect(Rect mRect, string mFileName)
	{
		
		FileInfo info = new FileInfo(mFileName);
		// ReadPixels reads the frame being drawn, so waiting for the end of the frame lets the
		// whole screen finish rendering first.
		yield return new WaitForEndOfFrame();
		{
			
			Texture2D mTexture = new Texture2D((int)mRect.width, (int)mRect.height, TextureFormat.RGB24, false);
			
			mTexture.ReadPixels(mRect, 0, 0); 
			
			mTexture.Apply();
			{
				
				byte[] bytes = mTexture.EncodeToPNG();
				
				File.WriteAllBytes(mFileName, bytes);
				Destroy(mTexture);
				
				while (!info.Exists) 
				{
					
					yield return new WaitForSeconds(0.01f);
					
				}
				
			}

			
			
		}
		Debug.Log("准备进入分享1");

		OnClickShare1();

	}



	public void ReadlyShare()
	{
		Debug.Log("ReadlyShare");
		StartCoroutine (ShareScreenShotShare (0.1f));
	}

	IEnumerator ss()
	{


		yield return new WaitForSeconds (1.0f);
	}
	public void waitShare()
	{
		StartCoroutine ("wait");
	}

	IEnumerator wait() {

		
		yield return new WaitForSeconds(2.0f);
		
		ReadlyShare ();
		
	}

	public void OnClickShare1()
	{

		Debug.Log ("路径:" + mFileName);

		FileInfo info = new FileInfo(mFileName);

		if (info.Exists) {
				
			Debug.Log("图片存在");
		}else{
			
			Debug.Log("图片不存在");
		}

		cn.sharesdk.unity3d.PlatformType[] array = new cn.sharesdk.unity3d.PlatformType[]{
			
			cn.sharesdk.unity3d.PlatformType.WeChat,
			cn.sharesdk.unity3d.PlatformType.WeChatMoments,
		};




		cn.sharesdk.unity3d.ShareContent content = new cn.sharesdk.unity3d.ShareContent();
		content.SetText("来挑战我吧!#永不言弃!");
		content.SetImageUrl(mFileName);
		content.SetThumbImageUrl (Application.dataPath +"/Raw/Share.jpg");
		content.SetTitle("一起来挑战虐心的游戏的吧!");
		content.SetUrl("http://www.publisher.example");
		content.SetShareType(cn.sharesdk.unity3d.ContentType.Image);
		// The same content object is registered as the custom content for both WeChat platforms.
		content.SetShareContentCustomize (cn.sharesdk.unity3d.PlatformType.WeChat, content);
		content.SetShareContentCustomize (cn.sharesdk.unity3d.PlatformType.WeChatMoments, content);
		ssdk.ShowPlatformList(array,content,Screen.width/2, Screen.height/2);


	}






	void ShareResultHandler (int reqID, cn.sharesdk.unity3d.ResponseState state, cn.sharesdk.unity3d.PlatformType type, Hashtable result)
	{
		
		if (state == cn.sharesdk.unity3d.ResponseState.Success)
		{

			// Only a successful share sends the ShareSuccess analytics event.
			MenuController.Instance.UmengEvent("ShareSuccess");
			
			print ("share result :");
		}
		
		else if (state == cn.sharesdk.unity3d.ResponseState.Fail)
		{
			
			// On failure, error_code and error_msg are read from the result table and logged.
			print ("fail! error code = " + result["error_code"] + "; error msg = " + result["error_msg"]);
		}
		
		else if (state == cn.sharesdk.unity3d.ResponseState.Cancel)
		{
			
			print ("cancel !");
		}
		
		
	}
	





}
