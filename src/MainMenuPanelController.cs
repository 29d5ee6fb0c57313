/*
 * Menu that takes a save name and starts the terrain editor or the game with it. Awake restores
 * the name from the PlayerPrefs key "SaveName", defaulting to "Test". Each launch button stores
 * the name back first, so the next visit shows it again.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuPanelController : MonoBehaviour {
    public InputField saveNameInputField;

	public void Awake()
	{
		saveNameInputField.text = PlayerPrefs.GetString("SaveName", "Test");
	}

	void OnLevelDataSet(System.Collections.Hashtable data)
	{
		// The as cast yields null when the "name" entry is missing or is not a string.
		saveNameInputField.text = data["name"] as string;
	}

    public void StartTerrainEditor()
    {
        PlayerPrefs.SetString("SaveName", saveNameInputField.text);
		
        System.Collections.Hashtable data = new System.Collections.Hashtable();
        data.Add("name", saveNameInputField.text);
        // The two editor buttons differ only in this flag: false here, true in
        // StartTerrainEditorAndLoad.
        data.Add("loadTerrain", false);
        SceneLoader.LoadLevel((int)Scenes.TerrainEditor,data);

        SceneLoader.ActivateLevel();
    }

    public void StartTerrainEditorAndLoad()
    {
        PlayerPrefs.SetString("SaveName", saveNameInputField.text);

        System.Collections.Hashtable data = new System.Collections.Hashtable();
        data.Add("name", saveNameInputField.text);
        data.Add("loadTerrain", true);
        SceneLoader.LoadLevel((int)Scenes.TerrainEditor,data);

        SceneLoader.ActivateLevel();
    }

    public void Test0SaveNameLoader(int i)
    {
        // Appends the index to a fixed prefix, so 3 gives "Test03".
        saveNameInputField.text = "Test0" + i;
    }

    public void Test1SaveNameLoader(int i)
    {
        saveNameInputField.text = "Test1" + i;
    }

    public void TestLanvano0SaveNameLoader(int i)
    {
        saveNameInputField.text = "TestLanvano0" + i;
    }

    public void StartGame()
    {
        PlayerPrefs.SetString("SaveName", saveNameInputField.text);

		StageData stageData = new StageData();
		// The save name doubles as the level resource for the game.
		stageData.levelResource = saveNameInputField.text;

        System.Collections.Hashtable data = new System.Collections.Hashtable();
		data.Add("stageData", stageData);
        SceneLoader.LoadLevel((int)Scenes.Ingame,data);

        SceneLoader.ActivateLevel();
	}

	public void ButtonBackToMainMenu()
	{
		SceneLoader.LoadLevel((int)Scenes.MainMenu);
		SceneLoader.ActivateLevel();
	}
}
