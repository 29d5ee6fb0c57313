/*
 * Downloads an image from a URL and shows it on this object's renderer, firing the animator
 * trigger "a1" once the download succeeds. Clicks on the object are passed to Plugin_Miririo. The
 * static Instance property finds the scene's Announcement on first use and caches it.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.UI;

public class Announcement : MonoBehaviour
{
    public Animator animator;
    public static bool isShowInsert;
    private static Announcement sInstance;
    // Use this for initialization
    void Start()
    {
    }

    public GameObject png;

    public static Announcement Instance
    {
        get
        {
            if (sInstance == null)
            {
                sInstance = FindObjectOfType<Announcement>();
            }
            return sInstance;
        }
    }

    void Update()
    {
    }
    public static int adcont;
    public void ShowAdPNG()
    {
    }

    public void OnMouseDown()
    {
        Plugin_Miririo.Instance.UploadClick();
    }

    public void ReShow(string url)
    {
        StartCoroutine(ShowAd(url));
    }

    /// <summary>
    /// The coroutine waits for the download to finish. On an error the texture swap and the trigger
    /// are skipped, but the request is disposed either way.
    /// </summary>
    IEnumerator ShowAd(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            animator.SetTrigger("a1");
            GetComponent<Renderer>().material.mainTexture = www.texture;
        }
        www.Dispose();

        yield return null;
    }
}
