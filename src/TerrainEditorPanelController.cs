/*
 * Drives the terrain editor's side panel. It builds UI previews of the tiles that can be placed,
 * lets the user cycle through them and set a column size, and turns create, delete and insert
 * commands into edits on the level held by TerrainEditorController.Instance. Selection, the edited
 * level and checkpoint values live on that shared controller: this class writes the selected tile
 * type into it and reads the selected position from it. Every editing path ends with
 * level.Beautify(). Save and load go through a SerializedLevelDataManager under the name in the
 * save field, and the test and send actions only go ahead after a successful save.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class TerrainEditorPanelController : MonoBehaviour {
    /// <summary>
    /// Set in Awake to the instance that woke last; other scripts reach the panel through Instance.
    /// </summary>
    private static TerrainEditorPanelController instance;
    public static TerrainEditorPanelController Instance {
        get {
            return instance;
        }
    }

    /// <summary>
    /// Pairs a UI preview instance with the display name and type of the database entry it came
    /// from, so the panel can show the name and write the type into the selection.
    /// </summary>
    private class SampleTile {
        public Tile tile;
        public String name;
        public TileType type;

        public SampleTile(Tile tile, String name, TileType type) {
            this.tile = tile;
            this.name = name;
            this.type = type;
        }
    }

    public RectTransform selectPanel;
    public RectTransform selectedItemStartPositionInGui;

    public Text positionStatusLabel;
    public Text selectedObjectName;
    public Text warningLabel;
    public Text basicColumnSizeLabel;
    public Text saveNameInputField;

    public TerrainEditorGuiPropertySelectController propertySelectController;

    public RectTransform block;

    /// <summary>
    /// Preview tiles in database order; selectedObjectIndex indexes into this list and wraps around
    /// at both ends.
    /// </summary>
    List<SampleTile> sampleTiles;

    public RectTransform savePanel;

    public RectTransform checkpointProperty;
    public InputField checkpointInputField;

    public Text hardPickupLabel;
    public Text normalPickupLabel;
    public Text easyPickupLabel;

    /// <summary>
    /// Index of the visible preview; it starts at 0, which is the preview CreateSampleTiles shows
    /// first.
    /// </summary>
    private int selectedObjectIndex;
    private Level level;

    SerializedLevelDataManager levelDataManager;
    /// <summary>
    /// Which action the save confirmation panel runs: 0 save, 1 test, 2 test from the selected
    /// position, as dispatched in MessgePanelSaveButton.
    /// </summary>
    int saveType;
    /// <summary>
    /// Column height Create uses for stackable types; NextObject keeps it within 0..4 for Spike and
    /// 1..4 for the other stackable types.
    /// </summary>
    int basicLevel = 1;
    /// <summary>
    /// Chooses between the column-building rules and the single-tile rules in Create and Delete.
    /// </summary>
    bool keyboardMode = true;

    /// <summary>
    /// The values equal the base heights 1, 9 and 17 that CalculateBaseLevel returns.
    /// </summary>
    public enum Level {
        Easy = 1,
        Normal = 9,
        Hard = 17
    }

    public enum SpecialObjects {
        Spike = -1,
        CeilingSpike = 2
    }

    void Awake() {
        instance = this;

        sampleTiles = new List<SampleTile>();

        // The stored preference defaults to 1, so keyboard mode is on unless 0 was saved; any
        // non-zero value also means on.
        keyboardMode = (PlayerPrefs.GetInt("TerrainEditor.keyboardMode", 1) == 0 ? false : true);

        levelDataManager = new SerializedLevelDataManager();
        // The checkpoint editor stays hidden until CheckTileType finds a checkpoint tile at the
        // selected position.
        checkpointProperty.gameObject.SetActive(false);
    }

    void Start() {
        // Runs here, after Awake has created the sampleTiles list that CreateSampleTiles fills.
        CreateSampleTiles();
        level = Level.Easy;
        RefreshPickupGUI();
    }

    void Update() {
        if (TerrainEditorController.Instance.selectActive) {
        }
    }

    /// <summary>
    /// Counts Point pickups in three height bands: below 8 is easy, 8..15 is normal, and 16 or
    /// above is hard. For example, a pickup at height 8 counts as normal. Other pickup types and
    /// tiles without a pickup are ignored.
    /// </summary>
    private void RefreshPickupGUI() {
        int hardCount = 0;
        int normalCount = 0;
        int easyCount = 0;
        foreach (Tile tileData in TerrainEditorController.Instance.level.GetTiles()) {
            if (tileData.pickup != null) {
                if (tileData.pickup.data.type == PickupType.Point) {
                    if (tileData.data.position.height < 8) {
                        easyCount++;
                    } else if (tileData.data.position.height < 16) {
                        normalCount++;
                    } else {
                        hardCount++;
                    }
                }
            }
        }
        hardPickupLabel.text = "Hard pickup: " + hardCount;
        normalPickupLabel.text = "Normal pickup: " + normalCount;
        easyPickupLabel.text = "Easy pickup: " + easyCount;
    }

    // Panel kezelés=======================================
    void NextObject(bool next) {
        TileType type = TerrainEditorController.Instance.selectedTileData.type;
        // These are the types Create builds as a column of basicLevel tiles.
        bool specialBasicLevel =
            type == TileType.Spike
            || type == TileType.CeilingSpike
            || type == TileType.Basic
            || type == TileType.Shrink1
            || type == TileType.Shrink2
            || type == TileType.Grow1
            || type == TileType.Grow2
            || type == TileType.Spring;
        // For stackable types, "next" first grows the column size up to 4, and "previous" shrinks
        // it to 0 for Spike or 1 otherwise. Only past those limits does the selection move to
        // another tile. For example, Basic at size 4 plus next moves to the following preview, and
        // SelectPanelNextObject then resets the size.
        if (next) {
            if (specialBasicLevel && basicLevel < 4) {
                basicLevel++;
                basicColumnSizeLabel.text = basicLevel + "x";
            } else {
                SelectPanelNextObject(next);
            }
        } else {
            if (specialBasicLevel && basicLevel > (type == TileType.Spike ? 0 : 1)) {
                basicLevel--;
                basicColumnSizeLabel.text = basicLevel + "x";
            } else {
                SelectPanelNextObject(next);
            }
        }
    }

    void RefreshTerrainObject() {
        // Recreates the tile at the selected position from a clone of its data, taken before the
        // tile is destroyed.
        TileData temp = TerrainEditorController.Instance.level.GetTile(TerrainEditorController.Instance.selectedTileData.position).data.CreateClone();
        TerrainEditorController.Instance.level.DestroyTileAtPosition(temp.position);
        TerrainEditorController.Instance.level.CreateTile(temp);
    }

    void CreateSampleTiles() {
        // Each database entry with a prefab and a non-Empty type becomes a hidden preview instance
        // under the select panel, centred on the start marker, scaled to 0.8 and moved to the UI
        // layer.
        foreach (Database.TileEntry tile in Database.Instance.tilePrefabEntries) {
            if (tile.prefab != null && tile.type != TileType.Empty) {
                Tile _tile = Instantiate(tile.prefab);
                _tile.transform.SetParent(selectPanel.transform);
                _tile.transform.localPosition = selectedItemStartPositionInGui.transform.localPosition;
                _tile.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
                _tile.gameObject.layer = LayerMask.NameToLayer("UI");
                _tile.gameObject.transform.localScale = new Vector3(0.8f, 0.8f, 1);
                // GetComponentInChildren<Transform> returns the tile's own Transform, and
                // enumerating a Transform yields its direct children, so only the root and its
                // immediate children are put on the UI layer.
                foreach (Transform trans in _tile.transform.GetComponentInChildren<Transform>()) {
                    trans.gameObject.layer = LayerMask.NameToLayer("UI");
                }
                _tile.gameObject.SetActive(false);
                sampleTiles.Add(new SampleTile(_tile, tile.name, tile.type));
            }
        }

        // Needs at least one qualifying entry. The first preview is shown and its type becomes the
        // selected tile type before position events are subscribed.
        sampleTiles[selectedObjectIndex].tile.gameObject.SetActive(true);
        selectedObjectName.text = sampleTiles[selectedObjectIndex].name;
        TerrainEditorController.Instance.selectedTileData.type = sampleTiles[selectedObjectIndex].type;
        TerrainEditorController.Instance.NewPositionSelectedEvent += NewPositionSelected;
    }

    void OnLevelDataSet(Hashtable data) {
        // Reads the scene handoff data: "name" fills the save field and "loadTerrain" decides
        // whether the level of that name is loaded. Convert.ToBoolean turns a missing (null) value
        // into false.
        saveNameInputField.text = data["name"] as String;
        bool loadTerrain = Convert.ToBoolean(data["loadTerrain"]);
        if (loadTerrain) {
            StartCoroutine(LoadAfter());
        }
    }

    IEnumerator LoadAfter() {
        // Defers Load by two frames after OnLevelDataSet starts this coroutine.
        yield return null;
        yield return null;
        Load();
    }

    void NewPositionSelected(Position pozition) {
        // Handler for TerrainEditorController's position event, subscribed in CreateSampleTiles.
        // It shows the coordinates, opens the property panel and refreshes the checkpoint editor.
        positionStatusLabel.text = "Position: {x:" + pozition.index + "; y:" + pozition.height + "}";
        propertySelectController.ActiveSelectPanel(true);
        CheckTileType();
    }

    void CheckTileType() {
        // Shows the checkpoint editor only when the tile at the selected position is a Checkpoint,
        // filling it with the stored value or -1 when none is stored. Any other tile type, or an
        // empty cell, hides it.
        Position position = TerrainEditorController.Instance.selectedTileData.position;
        Tile tile = TerrainEditorController.Instance.level.GetTile(position);
        if (tile != null && tile.data != null) {
            TileType type = tile.data.type;
            switch (type) {
                case TileType.Checkpoint:
                    checkpointProperty.gameObject.SetActive(true);
                    int result;
                    if (TerrainEditorController.Instance.checkpointValues.TryGetValue(position, out result)) {
                        checkpointInputField.text = result.ToString();
                    } else {
                        checkpointInputField.text = (-1).ToString();
                    }
                    break;
                default:
                    if (checkpointProperty.gameObject.activeSelf) {
                        HideCheckpointProperty();
                    }
                    break;
            }
        } else if (checkpointProperty.gameObject.activeSelf) {
            HideCheckpointProperty();
        }
    }

    void HideCheckpointProperty() {
        checkpointProperty.gameObject.SetActive(false);
    }

    Vector3 WorldToGuiPoint(Vector3 position) {
        Vector3 guiPosition = Camera.main.WorldToScreenPoint(position);
        guiPosition.y = Screen.height - guiPosition.y;
        return guiPosition;
    }

    public void InputFieldActive() {
        // Turns off position selection and camera control while a text field is being edited;
        // OnChangeCheckpointInputField only acts while selection is off.
        TerrainEditorController.Instance.selectActive = false;
        TerrainEditorCameraController.Instance.activeController = false;
    }

    public void InputFieldDeactive() {
        TerrainEditorController.Instance.selectActive = true;
        TerrainEditorCameraController.Instance.activeController = true;
    }

    public void OnChangeCheckpointInputField() {
        // Acts only while InputFieldActive has turned selection off. An in-range value (0 up to
        // checkpointCosts.Length - 1) overwrites an existing entry. An out-of-range value is
        // logged and becomes -1. For example, with 3 costs, typing 5 logs an error and leaves any
        // existing entry unchanged.
        if (TerrainEditorController.Instance.selectActive) {
            return;
        }
        Position position = TerrainEditorController.Instance.selectedTileData.position;
        string tmp = checkpointInputField.text;
        int result = -1;

        try {
            // Non-numeric text throws here; the exception is logged and result stays -1.
            result = Convert.ToInt32(tmp);

            if (result >= 0 && result < ConfigDatabase.Instance.checkpointConfig.checkpointCosts.Length) {
                int tmpData;
                if (TerrainEditorController.Instance.checkpointValues.TryGetValue(position, out tmpData)) {
                    TerrainEditorController.Instance.checkpointValues[position] = result;
                }
            } else {
                Logger.LogError("Hibás érték: " + result);
                result = -1;
            }
        } catch (Exception e) {
            Logger.LogException(e);
        }
        int trash;
        // A position with no entry gets one holding the parsed value or -1; an existing entry is
        // changed only by the in-range branch above.
        if (!TerrainEditorController.Instance.checkpointValues.TryGetValue(position, out trash)) {
            TerrainEditorController.Instance.checkpointValues.Add(position, result);
        }
    }

    public void WarningToStatusBar(String message)
    {
        // Shows the message, then warningAnimation clears the label four seconds later.
        warningLabel.text = message;
        StartCoroutine(warningAnimation(4));
    }
    
    IEnumerator warningAnimation(float time)
    {
        yield return new WaitForSeconds(time);
        warningLabel.text = string.Empty;

    }

    // Terep eseményekhez rendelhető metódusok===============================
    public void Delete (bool cascade, bool deleteAll = true, bool spikeX0delete = true) {
        // In keyboard mode the default clears the stack from the selected height upward until the
        // first empty cell. When spikeX0delete is set, it also clears the tile at height -1 of
        // that column. With deleteAll false, only the selected cell goes. In the other mode the
        // selected tile goes and, with cascade, every cell below it down to the base level: height
        // 12 clears 11, 10 and 9.
        Position position = TerrainEditorController.Instance.selectedTileData.position;
        if (keyboardMode) {
            if (deleteAll) {
                TileData temp = TerrainEditorController.Instance.selectedTileData.CreateClone();
                while (TerrainEditorController.Instance.level.GetTile(temp.position) != null) {
                    TerrainEditorController.Instance.level.DestroyTileAtPosition(temp.position);
                    temp.position.height += 1;
                }
                if (spikeX0delete) {
                    TerrainEditorController.Instance.level.DestroyTileAtPosition(new Position(temp.position.index, -1));
                }
            } else {
                TerrainEditorController.Instance.level.DestroyTileAtPosition(TerrainEditorController.Instance.selectedTileData.position);
            }
        } else {
            TerrainEditorController.Instance.level.DestroyTileAtPosition(position);
            if (cascade) {
                int baseLevel = CalculateBaseLevel(position);
                for (int i = position.height - 1; i >= baseLevel; i--) {
                    TerrainEditorController.Instance.level.DestroyTileAtPosition(new Position(position.index, i));
                }
            }
        }
        TerrainEditorController.Instance.level.Beautify();
    }

    public void Create(bool fillBase) {
        // Keyboard mode picks a build rule from the selected type and the column size basicLevel.
        // The other mode places one tile and, with fillBase, fills Basic tiles down to the base
        // level. Afterwards Beautify and CheckTileType run, so the checkpoint editor matches the
        // new tile.
        if (keyboardMode) {
            switch (TerrainEditorController.Instance.selectedTileData.type) {
                case TileType.MovingFromLeft:
                case TileType.MovingFromRight:
                    // Moving tiles clear the stack from the selected height upward but keep the
                    // tile at height -1.
                    if (TerrainEditorController.Instance.level.GetTile(TerrainEditorController.Instance.selectedTileData.position) != null) {
                        Delete(false, true, false);
                    }
                    TerrainEditorController.Instance.level.CreateTile(TerrainEditorController.Instance.selectedTileData);
                    break;
                case TileType.Spike:
                    if (TerrainEditorController.Instance.level.GetTile(TerrainEditorController.Instance.selectedTileData.position) != null) {
                        Delete(false, true, true);
                    }
                    // Builds basicLevel tiles upward, all Basic except a Spike on top: size 3 at
                    // height 5 gives Basic at 5 and 6 and a Spike at 7. Size 0 instead places one
                    // Spike a cell below the selected height.
                    if (basicLevel > 0) {
                        TileData data = TerrainEditorController.Instance.selectedTileData.CreateClone();
                        data.type = TileType.Basic;
                        for (int i = 0; i < basicLevel; i++) {
                            if (i == basicLevel - 1) {
                                data.type = TileType.Spike;
                            }
                            TerrainEditorController.Instance.level.CreateTile(data);
                            data.position.height += 1;
                        }
                    } else {
                        TileData data = TerrainEditorController.Instance.selectedTileData.CreateClone();
                        data.position.height += -1;
                        TerrainEditorController.Instance.level.CreateTile(data);
                    }
                    break;
                case TileType.CeilingSpike:
                    // Replaces only the single cell at selected height + 2 + (basicLevel - 1):
                    // size 3 at height 5 lands at 9, and size 0 or 1 lands at 7.
                    if (basicLevel > 1) {
                        TileData data = TerrainEditorController.Instance.selectedTileData.CreateClone();
                        data.position.height += 2;
                        for (int i = 1; i < basicLevel; i++) {
                            data.position.height += 1;
                        }
                        if (TerrainEditorController.Instance.level.GetTile(data.position) != null) {
                            TerrainEditorController.Instance.level.DestroyTileAtPosition(data.position);
                        }
                        TerrainEditorController.Instance.level.CreateTile(data);
                    } else {
                        TileData data = TerrainEditorController.Instance.selectedTileData.CreateClone();
                        data.position.height += 2;
                        if (TerrainEditorController.Instance.level.GetTile(data.position) != null) {
                            TerrainEditorController.Instance.level.DestroyTileAtPosition(data.position);
                        }
                        TerrainEditorController.Instance.level.CreateTile(data);
                    }
                    break;
                case TileType.Basic:
                    if (TerrainEditorController.Instance.level.GetTile(TerrainEditorController.Instance.selectedTileData.position) != null) {
                        Delete(false, true, true);
                    }
                    // Builds a Basic column of basicLevel tiles from the selected height upward:
                    // size 3 at height 5 fills 5, 6 and 7.
                    if (basicLevel > 1) {
                        for (int i = 0; i < basicLevel; i++) {
                            TileData data = TerrainEditorController.Instance.selectedTileData.CreateClone();
                            data.position.height += i;
                            TerrainEditorController.Instance.level.CreateTile(data);
                        }
                    } else {
                        TerrainEditorController.Instance.level.CreateTile(TerrainEditorController.Instance.selectedTileData);
                    }
                    break;
                default:
                    TerrainEditorController.Instance.level.CreateTile(TerrainEditorController.Instance.selectedTileData);
                    break;
            }


            // Shrink, grow and spring types were already placed by the default branch above. Here
            // that tile is cleared with the rest of the stack and rebuilt as basicLevel - 1 Basic
            // tiles capped by the selected type. For example, size 3 at height 5 gives Basic at 5
            // and 6 and the selected type at 7.
            switch (TerrainEditorController.Instance.selectedTileData.type) {
                case TileType.Shrink1:
                case TileType.Shrink2:
                case TileType.Grow1:
                case TileType.Grow2:
                case TileType.Spring:
                    if (TerrainEditorController.Instance.level.GetTile(TerrainEditorController.Instance.selectedTileData.position) != null) {
                        Delete(false, true, true);
                    }
                    if (basicLevel > 1) {
                        int i = 0;
                        for (; i < basicLevel - 1; i++) {
                            TileData data = TerrainEditorController.Instance.selectedTileData.CreateClone();
                            data.position.height += i;
                            data.type = TileType.Basic;
                            TerrainEditorController.Instance.level.CreateTile(data);
                        }
                        TileData _data = TerrainEditorController.Instance.selectedTileData.CreateClone();
                        _data.position.height += i;
                        TerrainEditorController.Instance.level.CreateTile(_data);
                    } else {
                        TerrainEditorController.Instance.level.CreateTile(TerrainEditorController.Instance.selectedTileData);
                    }
                    break;
            }
        } else {
            // Outside keyboard mode, Delete(false, true) removes only the selected cell, with no
            // cascade.
            if (TerrainEditorController.Instance.level.GetTile(TerrainEditorController.Instance.selectedTileData.position) != null) {
                Delete(false, true);
            }
            TerrainEditorController.Instance.level.CreateTile(TerrainEditorController.Instance.selectedTileData);
            // Fills Basic tiles from just below the new tile down to its base level: height 12
            // fills 11, 10 and 9.
            if (fillBase) {
                int maxLevel = TerrainEditorController.Instance.selectedTileData.position.height;
                int baseLevel = CalculateBaseLevel(TerrainEditorController.Instance.selectedTileData.position);
                for (int i = maxLevel - 1; i >= baseLevel; i--) {
                    TileData tileData = TerrainEditorController.Instance.selectedTileData.CreateClone();
                    tileData.type = TileType.Basic;
                    tileData.position.height = i;
                    TerrainEditorController.Instance.level.CreateTile(tileData);
                }
            }
        }
        TerrainEditorController.Instance.level.Beautify();
        CheckTileType();
    }

    public void Insert(bool deInsert = false) {
        // Passes the whole lane that contains the selected height to level.Insert, along with
        // deInsert. With tilesInOneLane 8 and height 13, the range is 8..15.
        int index = TerrainEditorController.Instance.selectedTileData.position.index;
        int tilesInOneLane = ConfigDatabase.Instance.levelConfig.tilesInOneLane;
        int minHeight = (TerrainEditorController.Instance.selectedTileData.position.height / tilesInOneLane) * tilesInOneLane;
        int maxHeight = minHeight + tilesInOneLane - 1;
        TerrainEditorController.Instance.level.Insert(index, minHeight, maxHeight, deInsert);
        TerrainEditorController.Instance.level.Beautify();
    }

    public void SaveButton() {
        Save();
        TerrainEditorController.Instance.level.Beautify();
    }

    public void Cancel() {
        savePanel.gameObject.SetActive(false);
    }

    public void SaveMessage(int type) {
        // Opens the confirmation panel and records which action its save button should run.
        savePanel.gameObject.SetActive(true);
        saveType = type;
    }

    public void MessgePanelSaveButton() {
        // Values other than 0, 1 and 2 run nothing, but the panel still closes.
        if (saveType == 0) {
            Save();
        } else if (saveType == 1) {
            TestLevel();
        } else if (saveType == 2) {
            TestLevelAndTeleportBallToSelectedPosition();
        }
        savePanel.gameObject.SetActive(false);
    }

    public bool Save() {
        // Writes the level and checkpoint values to the resources directory under the name in the
        // save field. The status bar text picks one of two words by the result. Callers such as
        // TestLevel continue only when it returns true.
        bool result = false;
        result = levelDataManager.SaveLevelData(saveNameInputField.text, TerrainEditorController.Instance.level,
                                       TerrainEditorController.Instance.checkpointValues, true, true,
                                       FileManager.DirectoryType.ResourcesDirectory, FileManager.FileType.Level);
        WarningToStatusBar("Mentés " + (result ? "sikeres" : "sikertelen"));
        TerrainEditorController.Instance.level.Beautify();
        return result;
    }

    public void Load() {
        Load(FileManager.DirectoryType.ResourcesDirectory);
    }

    public void Load(FileManager.DirectoryType directoryType) {
        // A null result leaves the current tiles untouched. Otherwise every tile is destroyed and
        // each cell of the loaded two-dimensional array is created, index by index and then height
        // by height. The checkpoint dictionary is replaced by the loaded one, not merged. Beautify
        // and the pickup counters run in both cases.
        LevelData loadedLevel = levelDataManager.LoadLevelData(saveNameInputField.text, directoryType, FileManager.FileType.Level);
        if (loadedLevel != null) {
            TerrainEditorController.Instance.level.DestroyAllTiles();
            TileData[,] tileDatas = loadedLevel.tiles;
            TileData tileData;
            int indexCount;
            int heightCount;
            indexCount = tileDatas.GetLength(0);
            heightCount = tileDatas.GetLength(1);
            for (int i = 0; i < indexCount; i++) {
                for (int j = 0; j < heightCount; j++) {
                    tileData = tileDatas[i, j];
                    TerrainEditorController.Instance.level.CreateTile(tileData);
                }
            }
            TerrainEditorController.Instance.checkpointValues = loadedLevel.checkpointValues;
        }
        TerrainEditorController.Instance.level.Beautify();
        RefreshPickupGUI();
    }

    public void BackToMainMenu() {
        // Sends the current name under the "name" key that OnLevelDataSet reads, then loads and
        // activates the editor menu scene.
        Hashtable data = new Hashtable();
        data.Add("name", this.saveNameInputField.text);
        SceneLoader.LoadLevel((int)Scenes.EditorMenu, data);
        SceneLoader.ActivateLevel();
    }

    public void TestLevel() {
        if (Save()) {
            Hashtable data = new Hashtable();
            data.Add("stageData", new StageData(saveNameInputField.text));
            SceneLoader.LoadLevel((int)Scenes.Ingame, data);
            SceneLoader.ActivateLevel();
        }
    }

    public void TestLevelAndTeleportBallToSelectedPosition() {
        // Works like TestLevel, but also hands the selected item's position to the game scene
        // under "startPosition".
        if (Save()) {
            Hashtable data = new Hashtable();
            data.Add("stageData", new StageData(saveNameInputField.text));
            data.Add("startPosition", TerrainEditorController.Instance.GetSelectItemActualPosition());
            SceneLoader.LoadLevel((int)Scenes.Ingame, data);
            SceneLoader.ActivateLevel();
        }
    }

    public void SendLevel() {
        // Only after a successful save, opens a mailto link with the level name as subject and the
        // saved file's escaped text as body.
        if (Save()) {
            Application.OpenURL("mailto:level.designer@studio.example?subject=" + saveNameInputField.text + "&body=" + TilesToString());
        }
    }

    private String TilesToString() {
        // Reads the file just saved under the current name and percent-encodes it with
        // Uri.EscapeDataString so it fits in the link's query string.
        return Uri.EscapeDataString(FileManager.Load(saveNameInputField.text, FileManager.DirectoryType.ResourcesDirectory));
    }

    public void ClearEditor() {
        TerrainEditorController.Instance.level.DestroyAllTiles();
    }

    public void MovingCamera(String movingType) {
        // Maps button strings to camera moves; matching is case-sensitive and unknown strings do
        // nothing.
        switch (movingType) {
            case "Up":
                TerrainEditorCameraController.Instance.MovingCamera(TerrainEditorCameraController.MovingType.Up);
                break;
            case "Down":
                TerrainEditorCameraController.Instance.MovingCamera(TerrainEditorCameraController.MovingType.Down);
                break;
            case "Right":
                TerrainEditorCameraController.Instance.MovingCamera(TerrainEditorCameraController.MovingType.Right);
                break;
            case "Left":
                TerrainEditorCameraController.Instance.MovingCamera(TerrainEditorCameraController.MovingType.Left);
                break;
            default: break;
        }
    }

    public void Select(bool active) {
        TerrainEditorController.Instance.selectActive = active;
    }


    public void SelectPanelNextObject(bool next) {
        // Hides the current preview and steps the index with wrap-around: with 5 previews, next
        // from 4 goes to 0 and previous from 0 goes to 4. It then shows the new preview and copies
        // its type into the selection.
        sampleTiles[selectedObjectIndex].tile.gameObject.SetActive(false);
        if (next) {
            if (selectedObjectIndex + 1 >= sampleTiles.Count) {
                selectedObjectIndex = 0;
            } else {
                selectedObjectIndex += 1;
            }
        } else {
            if (selectedObjectIndex - 1 < 0) {
                selectedObjectIndex = sampleTiles.Count - 1;
            } else {
                selectedObjectIndex -= 1;
            }
        }
        sampleTiles[selectedObjectIndex].tile.gameObject.SetActive(true);
        selectedObjectName.text = sampleTiles[selectedObjectIndex].name;
        TerrainEditorController.Instance.selectedTileData.type = sampleTiles[selectedObjectIndex].type;
        // The column size restarts at the low end when moving forward (0 for Spike, 1 otherwise)
        // and at 4 when moving back, so NextObject keeps stepping the same way.
        if (next) {
            basicLevel = (TerrainEditorController.Instance.selectedTileData.type == TileType.Spike ? 0 : 1);
        } else {
            basicLevel = 4;
        }
        basicColumnSizeLabel.text = basicLevel + "x";
    }

    private void SelectPanelSelectType(TileType type) {
        // Selects the first preview of the given type. If none matches, the loop ends with index
        // equal to Count and nothing changes. Unlike SelectPanelNextObject, basicLevel is left as
        // it is.
        int index = -1;
        for (index = 0; index < sampleTiles.Count; index++) {
            if (sampleTiles[index].type == type) {
                break;
            }
        }
        if (index < 0 || index >= sampleTiles.Count) {
            return;
        }
        sampleTiles[selectedObjectIndex].tile.gameObject.SetActive(false);
        selectedObjectIndex = index;
        sampleTiles[selectedObjectIndex].tile.gameObject.SetActive(true);
        selectedObjectName.text = sampleTiles[selectedObjectIndex].name;
        TerrainEditorController.Instance.selectedTileData.type = sampleTiles[selectedObjectIndex].type;
    }

    // UTILITY FUNCTIONS *******************************
    private int CalculateBaseLevel(Position position) {
        // Heights 1..8 give 1, 9..16 give 9, and every other height gives 17, matching the Level
        // values.
        if (1 <= position.height && position.height < 9) {
            return 1;
        } else if (9 <= position.height && position.height < 17) {
            return 9;
        } else {
            return 17;
        }
    }
}
