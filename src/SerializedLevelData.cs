/*
 * Stores a level on disk as its grid size and checksum, tile and pickup strings, and checkpoint
 * values saved under the JSON name "cv".
 */
using System.Collections.Generic;
using FullSerializer;

[fsObject("1")]
public class SerializedLevelData {

	public LevelDataProperty property;
	public string tiles;
	public string pickups;

	[fsProperty("cv")]
	public Dictionary<Position, int> checkpointValues = new Dictionary<Position, int>();

	/// <summary>
	/// Non-null defaults let the save code append to tiles and pickups directly.
	/// </summary>
	public SerializedLevelData() {
		property = new LevelDataProperty();
		tiles = string.Empty;
		pickups = string.Empty;
	}

	[fsObject]
	public class LevelDataProperty
	{
		public int width;
		public int height;
		public int checksum;
	}
}
