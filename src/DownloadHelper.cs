/*
 * Downloads an image from a URL with Unity's WWW inside a coroutine and hands the resulting
 * Texture2D (null when the download fails) to a callback. The component must already sit on a
 * GameObject in the scene, such as the one GooglePlayPlatform.Initialize creates, for Instance to
 * find it.
 */
using System;
using UnityEngine;
using System.Collections;

public class DownloadHelper : MonoBehaviour
{
    private static DownloadHelper instance = null;

    public static DownloadHelper Instance
    {
        get
        {
            // Lazily caches the first DownloadHelper found in the scene. If none exists, Instance
            // returns null and searches again on each later access.
            if (instance == null)
            {
                instance = UnityEngine.Object.FindObjectOfType<DownloadHelper>();
            }

            return instance;
        }
    }

    public void DownloadImageAsTexture(string url, Action<Texture2D> result)
    {
        // With no callback there is nothing to receive the texture, so no download starts.
        if (result != null)
        {
            StartCoroutine(DownloadImageAsTextureCorutine(url, result));
        }
    }

    IEnumerator DownloadImageAsTextureCorutine(string url, Action<Texture2D> result)
    {
        var www = new WWW(url);
        Logger.Log("Profilkép letöltése az internetről");
        // Polls once per frame, logging progress every frame until WWW reports done.
        while (!www.isDone)
        {
            Logger.Log("Progress: " + www.progress);
            yield return null;
        }

        Logger.Log("Letöltve");

		Texture2D downloadedTexture = string.IsNullOrEmpty(www.error) ? www.texture : null;
        www.Dispose();

        Logger.Log("Letöltött kép konvertálva? :" + ((downloadedTexture != null) ? "igen" : "nem"));

        result(downloadedTexture);
    }
}
