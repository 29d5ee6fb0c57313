/*
 * The terrain editor's cursor. It holds the edited level (in editor mode, over an empty level of
 * levelWidth x levelHeight tiles), the tile data that the panel places at the cursor and the
 * checkpoint values. While selectActive it moves the cursor one tile per press of an arrow button,
 * raising NewPositionSelectedEvent, and hands the create, delete and next/previous buttons to the
 * panel. The pickup button cycles the pickup on the tile under the cursor: none, a point, a coin.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TerrainEditorController : MonoBehaviour
{
	public const string LeftButton = "left";
	public const string RightButton = "right";
	public const string UpButton = "up";
	public const string DownButton = "down";
	public const string CreateButton = "create";
	public const string DeleteButton = "delete";
	public const string NextButton = "next";
	public const string PreviousButton = "previous";
	public const string PickupButton = "pickup";

	static TerrainEditorController instance;
	public static TerrainEditorController Instance
	{
		get
		{
			return instance;
		}
	}

	public Level level;
	public Transform selectItem;
	public int levelWidth = 1000;
	public int levelHeight = 32;

	[HideInInspector] public bool selectActive = true;
	[HideInInspector] public TileData selectedTileData = new TileData(0, 0, TileType.Basic);
	[HideInInspector] public Dictionary<Position, int> checkpointValues = new Dictionary<Position, int>();
	public Action<Position> NewPositionSelectedEvent = (Position position) => { return; };

	void Awake()
	{
		instance = this;
		level.isInEditor = true;
		level.data = LevelData.CreateFromArray(new int[levelHeight, levelWidth]);
	}

	void Start()
	{
		PlaceSelectItem();
	}

	void Update()
	{
		if (!selectActive)
			return;

		if (Input.GetButtonDown(LeftButton))
			MoveSelection(-1, 0);
		if (Input.GetButtonDown(RightButton))
			MoveSelection(1, 0);
		if (Input.GetButtonDown(UpButton))
			MoveSelection(0, 1);
		if (Input.GetButtonDown(DownButton))
			MoveSelection(0, -1);
		if (Input.GetButtonDown(CreateButton))
			TerrainEditorPanelController.Instance.Create(false);
		if (Input.GetButtonDown(DeleteButton))
			TerrainEditorPanelController.Instance.Delete(false);
		// NextObject (column size 1x-4x, then the next tile) is private to the panel.
		if (Input.GetButtonDown(NextButton))
			TerrainEditorPanelController.Instance.SendMessage("NextObject", true);
		if (Input.GetButtonDown(PreviousButton))
			TerrainEditorPanelController.Instance.SendMessage("NextObject", false);
		if (Input.GetButtonDown(PickupButton))
			NextPickup();
	}

	// The panel's RefreshTerrainObject builds the tile again from its data, with the new pickup.
	void NextPickup()
	{
		Tile tile = level.GetTile(selectedTileData.position);
		if (tile == null)
			return;
		PickupData pickup = tile.data.pickupData;
		tile.data.pickupData = pickup == null ? new PickupData(PickupType.Point) : pickup.type == PickupType.Point ? new PickupData(PickupType.Coin) : null;
		TerrainEditorPanelController.Instance.SendMessage("RefreshTerrainObject");
	}

	public Position GetSelectItemActualPosition()
	{
		return selectedTileData.position;
	}

	void MoveSelection(int index, int height)
	{
		Position position = selectedTileData.position;
		position.index = Mathf.Clamp(position.index + index, 0, levelWidth - 1);
		position.height = Mathf.Clamp(position.height + height, 0, levelHeight - 1);
		if (position == selectedTileData.position)
			return;

		selectedTileData.position = position;
		PlaceSelectItem();
		NewPositionSelectedEvent(position);
	}

	void PlaceSelectItem()
	{
		ConfigDatabase.LevelConfig config = ConfigDatabase.Instance.levelConfig;
		selectItem.position = new Vector3(selectedTileData.position.index * config.tileWidth, selectedTileData.position.height * config.tileHeight, 0f);
	}
}
