/*
 * Saves a PNG screenshot at a fixed resolution. TakeScreenshot ignores calls while a capture is in
 * progress and waits for the end of the frame. It then renders every listed camera, in array
 * order, into one render texture, reads that back into a texture, and writes it under
 * persistentDataPath/Screenshots.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public class ScreenshotCreator : MonoBehaviour
{
    public Camera[] camerasInOrder;
    bool isTakingScreenshot;

    public int resWidth = 2550;
    public int resHeight = 3300;

    public static string ScreenShotName(int width, int height)
    {
        // The name carries a timestamp to the second plus the size, for example "Screenshot
        // <yyyyMMddHHmmss> 2550x3300.png". Two shots at the same size in the same second share a
        // name, and the later write replaces the file.
        return string.Format("{0}/Screenshots/Screenshot {1} {2}x{3}.png",
                             Application.persistentDataPath,
                             DateTime.Now.ToString("yyyyMMddHHmmss"),
                             width, height);
    }

    void LateUpdate()
    {

    }

    public void TakeScreenshot()
    {
        if (isTakingScreenshot)
        {
            return;
        }
        StartCoroutine(TakeScreenshotCoroutine());
    }

    private IEnumerator TakeScreenshotCoroutine()
    {
        isTakingScreenshot = true;
        yield return new WaitForEndOfFrame();
        Texture2D screenShot = CaptureFromAllCamera();

        SaveImage(screenShot);
        Destroy(screenShot);
        isTakingScreenshot = false;
    }

    private Texture2D CaptureFromAllCamera()
    {
       RenderTexture renderTexture = new RenderTexture(resWidth, resHeight, 24);

        for (int i = 0; i < camerasInOrder.Length; i++)
        {
            camerasInOrder[i].targetTexture = renderTexture;
            camerasInOrder[i].Render();
            camerasInOrder[i].targetTexture = null;
           
        }

        // ReadPixels copies from the active render texture, so it must be set before the read and
        // cleared afterwards.
        RenderTexture.active = renderTexture;
        Texture2D screenShot = new Texture2D(resWidth, resHeight, TextureFormat.RGB24, false);
        screenShot.ReadPixels(new Rect(0, 0, resWidth, resHeight), 0, 0);
        renderTexture.DiscardContents();
        RenderTexture.active = null;
        Destroy(renderTexture);

        return screenShot;
    }

    private void SaveImage(Texture2D screenShot)
    {
        byte[] bytes = screenShot.EncodeToPNG();
        string filename = ScreenShotName(resWidth, resHeight);

        // CreateDirectory does nothing if the folder already exists, so it can run before every
        // save.
        Directory.CreateDirectory(string.Format("{0}/Screenshots/", Application.persistentDataPath));

        File.WriteAllBytes(filename, bytes);
        Logger.Log(string.Format("Took screenshot to: {0}", filename));
    }
}
