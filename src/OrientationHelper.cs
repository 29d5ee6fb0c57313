/*
 * Single-use helper that puts the game back into landscape if it finds itself in portrait.
 * CreateGameObject makes a host that survives scene loads, and CheckOrientation starts the
 * coroutine. The coroutine destroys its host when done, so each check needs a fresh
 * CreateGameObject.
 */
using UnityEngine;
using System.Collections;

public class OrientationHelper : MonoBehaviour
{
    public static OrientationHelper CreateGameObject()
    {
        GameObject go = new GameObject("Orientation Helper");
        go.AddComponent<OrientationHelper>();
        DontDestroyOnLoad(go.gameObject);
        return go.GetComponent<OrientationHelper>();
    }

    public void CheckOrientation()
    {
        StartCoroutine(CheckOrientationCoroutine());
    }

    IEnumerator CheckOrientationCoroutine()
    {
        // Defers the check by one frame, so Screen is read after the current frame's updates
        // rather than inside the calling frame.
        yield return null;
        Logger.Log(string.Format("Current Orientation is: {0} width: {1}, height: {2}", Screen.orientation, Screen.width, Screen.height));
        if (Screen.orientation == UnityEngine.ScreenOrientation.Portrait || Screen.orientation == UnityEngine.ScreenOrientation.PortraitUpsideDown)
        {
            Logger.Log("Somehow we are in portrait mode!");
            // Turns off both portrait directions first, so the AutoRotation set below can only
            // settle on a landscape one.
            Screen.autorotateToPortraitUpsideDown = Screen.autorotateToPortrait = false;
            Screen.autorotateToLandscapeRight = Screen.autorotateToLandscapeLeft = true;
            Screen.orientation = ScreenOrientation.LandscapeLeft;
            // Holds LandscapeLeft for one frame before handing control back to AutoRotation, which
            // is now limited to the two landscape directions.
            yield return null;
            Screen.orientation = ScreenOrientation.AutoRotation;
        }
        Destroy(gameObject);
    }
}
