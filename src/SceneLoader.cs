/*
 * Loads scenes through a temporary loader object that survives the load. LoadLevel creates the
 * loader and stores the target, the level data, and the localized loading text and font. It then
 * either starts an async load that waits for ActivateLevel or loads at once. On each sceneLoaded
 * event, the loader either shows the loading text, frees memory and loads the target, or sends the
 * level data to every object and destroys itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour
{
    const int loadingScene = (int)Scenes.Loading;

    Hashtable levelData;
    bool withLoadingScreen;
    int levelToLoad;

    string loadingString;
    Font loadingFont;

    AsyncOperation sceneLoading;

    static SceneLoader loaderIstance;

    public static void LoadLevel(int levelToLoad)
    {
        LoadLevel(levelToLoad, true, null);
    }

    public static void LoadLevel(int levelToLoad, bool withLoadingScreen)
    {
       LoadLevel(levelToLoad, withLoadingScreen, null);
    }

    public static void LoadLevel(int levelToLoad, Hashtable levelData)
    {
        LoadLevel(levelToLoad, true, levelData);
    }

    public static void LoadLevel(int levelToLoad, bool withLoadingScreen, Hashtable levelData, bool async = true)
    {

        GameObject loader = new GameObject("Level Loader " + levelToLoad, typeof(SceneLoader));
        // DontDestroyOnLoad keeps the loader alive across the load so that it receives the
        // sceneLoaded events for the new scene.
        DontDestroyOnLoad(loader);

        SceneLoader sceneLoader = loader.GetComponent<SceneLoader>();

        sceneLoader.levelToLoad = levelToLoad;
        sceneLoader.levelData = levelData;
        sceneLoader.withLoadingScreen = withLoadingScreen;

        sceneLoader.loadingString       = LanguageManager.Instance.GetTextValue("Loading.Loading");
        sceneLoader.loadingFont         = FontManager.Instance.GetFont(LanguageManager.Instance.CurrentlyLoadedCulture.languageCode);

        if (async)
        {
            sceneLoader.sceneLoading = Application.LoadLevelAsync(withLoadingScreen ? loadingScene : levelToLoad);
            sceneLoader.sceneLoading.allowSceneActivation = false;
            // Only the async path records the static instance, so ActivateLevel returns false
            // after a synchronous load.
            loaderIstance = sceneLoader;
            Debug.Log("Async scene loading. Loading " + (Scenes)levelToLoad);
        }
        else
        {
            Application.LoadLevel(withLoadingScreen ? loadingScene : levelToLoad);
            Debug.Log("Scene loading. Loading " + (Scenes)levelToLoad);
        }
    }

    public static bool ActivateLevel()
    {
        Logger.Log("Activating level.");
        if (loaderIstance != null && loaderIstance.sceneLoading != null)
        {
            loaderIstance.sceneLoading.allowSceneActivation = true;
            // Clearing the instance makes a second call return false instead of activating again.
            loaderIstance = null;
            return true;
        }
        else
        {
            return false;
        }
        
    }

    void Start()
    {
        SceneManager.sceneLoaded += OnLevelFinishedLoading;
    }


    void OnDestroy()
    {
        // Unsubscribing stops the destroyed loader from being called on later scene loads.
        SceneManager.sceneLoaded -= OnLevelFinishedLoading;

    }

    void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
    {
        // The coroutine clears this flag before loading the target, so the next sceneLoaded takes
        // the else branch and finishes the job.
        if(withLoadingScreen)
        {
            StartCoroutine(LoadOnLoadingScene());
        }
        else
        {
            foreach (GameObject obj in FindObjectsOfType(typeof(GameObject)) as GameObject[])
            {
                // With null levelData no message is sent, but the loader is still destroyed.
                if(levelData != null)
                    obj.SendMessage("OnLevelDataSet", levelData, SendMessageOptions.DontRequireReceiver);
            }
            Destroy(gameObject);
        }

    }

    IEnumerator LoadOnLoadingScene()
    {
        Text loadingText = FindObjectOfType<Text>();
        if(loadingText != null)
        {
            loadingText.font = loadingFont;
            loadingText.text = loadingString;
        }

        // Waits two frames so the loading text is drawn before the memory clean-up and the next
        // load.
        yield return null;
        yield return null;

        GC.Collect();
        Resources.UnloadUnusedAssets();
        GC.Collect();

        withLoadingScreen = false;
        SceneManager.LoadScene(levelToLoad);
        
    }
}
