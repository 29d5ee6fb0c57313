/*
 * Converts levels to and from FullSerializer JSON files through FileManager. Saving walks the tile
 * grid column by column and writes a two-digit type code per tile. Pickups are written as
 * "offset:type," pairs whose offsets are relative to the previous pickup, and loading reverses
 * both encodings. ConvertTilesToLevelData builds a full grid from a loose tile list. Serializer
 * results are only asserted in debug mode.
 */
using ALLETOR;
using System;
using System.Collections.Generic;
using FullSerializer;

public class SerializedLevelDataManager {

	private fsSerializer serializer;

	public SerializedLevelDataManager() {
		serializer = new fsSerializer();
	}

	public bool SaveLevelData(string fileName, Level level, Dictionary<Position, int> checkpointValues, bool overrideOldSave = true, bool createBackup = false, FileManager.DirectoryType directoryType = FileManager.DirectoryType.ResourcesDirectory, FileManager.FileType fileType = FileManager.FileType.Level) {
		// Builds a LevelData from the level's tiles first, then uses the LevelData overload.
		return SaveLevelData(fileName, ConvertTilesToLevelData(level.GetTiles(), checkpointValues), overrideOldSave, createBackup, directoryType, fileType);
	}
	public bool SaveLevelData(string fileName, LevelData levelData, bool overrideOldSave = true, bool createBackup = false, FileManager.DirectoryType directoryType = FileManager.DirectoryType.ResourcesDirectory, FileManager.FileType fileType = FileManager.FileType.Level) {
        SerializedLevelData serializedLevelData = new SerializedLevelData();
		serializedLevelData.property.width = levelData.tiles.GetLength (0);
		serializedLevelData.property.height = levelData.tiles.GetLength (1);
		int tileIndex = 0;
		int lastPickupIndex = -1;
		// x runs outer and y inner, so tileIndex = x*height + y; for example, height 5 and tile
		// (2,3) give index 13.
		for(int x = 0; x < levelData.tiles.GetLength(0); ++x) {
            for(int y = 0; y < levelData.tiles.GetLength(1); ++y) {
                int type = (int)levelData.tiles[x, y].type;
                // "{0:00}" pads to two characters (type 7 becomes "07"); the loader reads exactly
                // two characters per tile.
                serializedLevelData.tiles += string.Format("{0:00}", type);


                PickupData pickupData = null;
                if((pickupData = levelData.tiles[x, y].pickupData) != null) {
                    // The first pickup stores its absolute tile index, and each later one stores
                    // its distance from the previous one. For example, pickups at tiles 3, 10 and
                    // 12 become "3:t,7:t,2:t,".
                    int offset = tileIndex;
                    if(lastPickupIndex > -1)
                        offset = tileIndex - lastPickupIndex;
                    serializedLevelData.pickups += Convert.ToString(offset) + ":" + Convert.ToString((int)pickupData.type) + ",";
                    lastPickupIndex = tileIndex;
                }
                ++tileIndex;
			}
		}
        // The dictionary reference is shared, not copied.
        serializedLevelData.checkpointValues = levelData.checkpointValues;

		string content = Serialize (serializedLevelData);
		return FileManager.Save(fileName, content, directoryType, fileType, overrideOldSave, createBackup);
	}

	public LevelData LoadLevelData(string fileName, FileManager.DirectoryType directoryType = FileManager.DirectoryType.ResourcesDirectory, FileManager.FileType fileType = FileManager.FileType.Level) {
		LevelData levelData = new LevelData();
		string content = FileManager.Load (fileName, directoryType, fileType);

		SerializedLevelData serializedLevelData = Deserialize (content);

		levelData.tiles = new TileData[serializedLevelData.property.width, serializedLevelData.property.height];

		// The trailing comma, or an empty pickups string, yields an empty entry that the length
		// check below skips.
		string[] pickups = serializedLevelData.pickups.Split(',');
        Dictionary<int, PickupType> pickupData = new Dictionary<int, PickupType>();
        int pickupIndex = 0;
        for(int i = 0; i < pickups.Length; ++i) {
            if(pickups[i] != null) {
                string[] data = pickups[i].Split(':');
                if(data.Length < 2)
                    continue;
                // Summing the offsets restores absolute indices (3, 7, 2 become 3, 10, 12); Add
                // throws if an index repeats.
                pickupIndex += Convert.ToInt32(data[0]);
                PickupType type = (PickupType)Convert.ToInt32(data[1]);
                pickupData.Add(pickupIndex, type);
            }
		}

        int charIndex = 0;
        int tileIndex = 0;

        for(int x = 0; x < levelData.tiles.GetLength(0); ++x) {
            for(int y = 0; y < levelData.tiles.GetLength(1); ++y) {
                try {
                    // Joins two characters into one type code. A short or non-numeric tiles string
                    // throws, and the exception is logged, leaving that cell null.
                    int type = Convert.ToInt32(serializedLevelData.tiles[charIndex].ToString() + serializedLevelData.tiles[charIndex + 1].ToString());
                    levelData.tiles[x, y] = new TileData(x, y, (TileType)type);
                    PickupType pickupType = 0;
                    if(pickupData.TryGetValue(tileIndex, out pickupType))
                        levelData.tiles[x, y].pickupData = new PickupData(pickupType);
                }
                catch(Exception e) {
                    Logger.LogException(e);
                }
                // Advanced outside the try so a bad tile does not shift the tiles after it.
                charIndex += 2;
                ++tileIndex;
            }
        }

		levelData.checkpointValues = serializedLevelData.checkpointValues;

		return levelData;
	}

	private string Serialize(SerializedLevelData serializedLevelData) {
		Logger.Log("Serialize: " + serializedLevelData);
		fsData data;
		fsResult result = serializer.TrySerialize(serializedLevelData, out data);
		if(DebugMode.IsDebug)
			result.AssertSuccessWithoutWarnings();
		return fsJsonPrinter.CompressedJson(data);
	}
	/// <summary>
	/// Parses the JSON, then deserializes into a null reference so the serializer creates the
	/// instance; outside debug mode neither step's result is checked.
	/// </summary>
	private SerializedLevelData Deserialize(string content) {
		fsData data;
		fsResult result = fsJsonParser.Parse(content, out data);
		if(DebugMode.IsDebug)
			result.AssertSuccessWithoutWarnings();

        SerializedLevelData serializedLevelData = null;
		result = serializer.TryDeserialize(data, ref serializedLevelData);
		if(DebugMode.IsDebug)
			result.AssertSuccessWithoutWarnings();
		return serializedLevelData;
	}

	/// <summary>
	/// The size is the largest index+1 by the largest height+1, with both maxima starting at 0, so
	/// an empty list gives a 1x1 Empty grid. Tiles at (0,0) and (4,2) give a 5x3 grid. Every cell
	/// is prefilled as Empty, and a later tile at the same position overwrites an earlier one.
	/// </summary>
	public LevelData ConvertTilesToLevelData(List<Tile> tiles, Dictionary<Position, int> checkpointValues) {
		LevelData levelData = new LevelData();

		int xCoords = 0;
		int hCoords = 0;
		foreach(var tile in tiles) {
			if(tile.data.position.index > xCoords)
				xCoords = tile.data.position.index;
			if(tile.data.position.height > hCoords)
				hCoords = tile.data.position.height;
		}
        levelData.tiles = new TileData[xCoords+1, hCoords+1];
		for(int i = 0; i < levelData.tiles.GetLength(0); ++i) {
			for(int j = 0; j < levelData.tiles.GetLength(1); ++j) {
                levelData.tiles[i, j] = new TileData(i, j, TileType.Empty);
			}
		}

		foreach(var tile in tiles) {
			int index = tile.data.position.index;
			int height = tile.data.position.height;
            levelData.tiles[index, height] = new TileData(index, height, tile.data.type);
            // The pickup object is shared by reference with the source tile.
            levelData.tiles[index, height].pickupData = tile.data.pickupData;
        }

        levelData.checkpointValues = checkpointValues;

        return levelData;
	}
}
