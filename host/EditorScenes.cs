// The level editor's scenes and the loading scene, as the engine's scene files would hold them:
// the editor menu (build index 5), the terrain editor (6) and the loading screen (3).
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
	/// <summary>
	/// Each method builds one scene's objects directly in code. Every scene gets a camera tagged
	/// MainCamera, and the two interactive scenes also get an EventSystem, so UI clicks reach their
	/// buttons.
	/// </summary>
	static class EditorScenes
	{
		public static void Loading()
		{
			// The loading scene is only a camera and a canvas carrying LoadingScene and one label.
			new GameObject("Main Camera", typeof(Camera)).tag = "MainCamera";
			GameObject canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas));
			canvas.AddComponent<LoadingScene>();
			Ui.Label(canvas, "LoadingText");
		}

		public static void EditorMenu()
		{
			new GameObject("Main Camera", typeof(Camera)).tag = "MainCamera";
			new GameObject("EventSystem", typeof(EventSystem), typeof(StandaloneInputModule));
			GameObject canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas));
			// The menu controller sits on the canvas itself, and each button calls one of its
			// methods directly.
			MainMenuPanelController menu = canvas.AddComponent<MainMenuPanelController>();
			menu.saveNameInputField = Ui.Add<InputField>(canvas, "SaveName");
			Ui.Button(canvas, "NewTerrain", menu.StartTerrainEditor);
			Ui.Button(canvas, "LoadTerrain", menu.StartTerrainEditorAndLoad);
			Ui.Button(canvas, "TestLevel", menu.StartGame);
			Ui.Button(canvas, "Back", menu.ButtonBackToMainMenu);
		}

		public static void TerrainEditor()
		{
			GameObject camera = new GameObject("Main Camera", typeof(Camera));
			camera.tag = "MainCamera";
			camera.AddComponent<TerrainEditorCameraController>();
			new GameObject("EventSystem", typeof(EventSystem), typeof(StandaloneInputModule));
			// The editor instantiates the two database prefabs itself. The game scene, by
			// contrast, only hands its prefabs to GameController.
			Object.Instantiate(Prefabs.database);
			Object.Instantiate(Prefabs.configDatabase);

			GameObject canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas));
			TerrainEditorController editor = Ui.Add<TerrainEditorController>(canvas, "TerrainEditor");
			editor.level = Ui.Add<Level>(canvas, "Level");
			// The level's end-shine prefab is a bare object with a CanvasGroup, and record markers
			// come from a generated prefab, as in the game scene.
			editor.level.endShinePrefab = Engine.CreatePrefab("EndShine").AddComponent<CanvasGroup>();
			editor.level.recordMarkerPrefab = Prefabs.Make<RecordMarker>("RecordMarker");
			// The cursor image is a child of the level, and its transform is the editor's
			// selection marker.
			editor.selectItem = Ui.Add<Image>(editor.level.gameObject, "Cursor").transform;

			TerrainEditorPanelController panel = Ui.Add<TerrainEditorPanelController>(canvas, "Panel");
			GameObject go = panel.gameObject;
			panel.saveNameInputField = Ui.Label(go, "SaveName");
			panel.positionStatusLabel = Ui.Label(go, "Position");
			panel.selectedObjectName = Ui.Label(go, "SelectedTile");
			panel.warningLabel = Ui.Label(go, "Status");
			panel.basicColumnSizeLabel = Ui.Label(go, "ColumnSize");
			panel.easyPickupLabel = Ui.Label(go, "EasyPickups");
			panel.normalPickupLabel = Ui.Label(go, "NormalPickups");
			panel.hardPickupLabel = Ui.Label(go, "HardPickups");
			panel.propertySelectController = Ui.Add<TerrainEditorGuiPropertySelectController>(go, "Properties");
			panel.propertySelectController.selectPanel = (RectTransform)Ui.Node(panel.propertySelectController.gameObject, "SelectPanel", false).transform;
			panel.checkpointProperty = (RectTransform)Ui.Node(go, "Checkpoint").transform;
			panel.checkpointInputField = Ui.Add<InputField>(panel.checkpointProperty.gameObject, "CheckpointValue");
			// These listeners drop the text argument, because the panel methods take none.
			panel.checkpointInputField.onValueChanged.AddListener((text) => panel.OnChangeCheckpointInputField());
			panel.checkpointInputField.onEndEdit.AddListener((text) => panel.InputFieldDeactive());
			Ui.Button(panel.checkpointProperty.gameObject, "EditCheckpoint", panel.InputFieldActive);
			panel.savePanel = (RectTransform)Ui.Node(go, "SavePanel", false).transform;
			Ui.Button(panel.savePanel.gameObject, "ConfirmSave", panel.MessgePanelSaveButton);
			Ui.Button(panel.savePanel.gameObject, "Cancel", panel.Cancel);
			Ui.Fill(panel);

			// The bool chooses the variant: false is previous, true is next. Create(true) makes a
			// column, and DeInsert is Insert(true).
			Ui.Button(go, "PreviousTile", () => panel.SelectPanelNextObject(false));
			Ui.Button(go, "NextTile", () => panel.SelectPanelNextObject(true));
			Ui.Button(go, "Create", () => panel.Create(false));
			Ui.Button(go, "CreateColumn", () => panel.Create(true));
			Ui.Button(go, "Insert", () => panel.Insert(false));
			Ui.Button(go, "DeInsert", () => panel.Insert(true));
			Ui.Button(go, "Save", panel.SaveButton);
			// SaveAndTest goes through SaveMessage with 1 rather than SaveButton.
			Ui.Button(go, "SaveAndTest", () => panel.SaveMessage(1));
			Ui.Button(go, "Load", panel.Load);
			Ui.Button(go, "Clear", panel.ClearEditor);
			Ui.Button(go, "Test", panel.TestLevel);
			Ui.Button(go, "TestHere", panel.TestLevelAndTeleportBallToSelectedPosition);
			Ui.Button(go, "Mail", panel.SendLevel);
			Ui.Button(go, "Back", panel.BackToMainMenu);
			// Each lambda captures its own loop value, so "CameraUp" calls MovingCamera("Up") and
			// "CameraRight" calls MovingCamera("Right").
			foreach (string direction in new[] { "Up", "Down", "Left", "Right" })
				Ui.Button(go, "Camera" + direction, () => panel.MovingCamera(direction));
		}
	}
}
