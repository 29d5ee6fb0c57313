/*
 * Static predicates that test the LevelData tile at a fixed offset from a Position. The offset is
 * in index (the next index is +1) and in height.
 */
using UnityEngine;

public class Obstacle {

	/// <summary>
	/// True when the tile one index ahead and one height up is anything but empty.
	/// </summary>
	public static bool IsStair(LevelData data, Position position) {
		if(data.GetTile(position.index + 1, position.height + 1).isEmpty == false)
			return true;
		return false;
	}

	public static bool IsSpike(LevelData data, Position position) {
		if(data.GetTile(position.index + 1, position.height).type == TileType.Spike)
			return true;
		return false;
	}

	/// <summary>
	/// Checks the same index two heights up and accepts any non-empty tile, not only spikes.
	/// </summary>
	public static bool IsCeilingSpike(LevelData data, Position position) {
		if(data.GetTile(position.index, position.height + 2).isEmpty == false)
			return true;
		return false;
	}

	/// <summary>
	/// The target height for the next index must be at least the current height, and the tile there
	/// must be a spring.
	/// </summary>
	public static bool IsSpring(LevelData data, Position position) {
		int heightForSpring = data.GetTargetHeightForTile(position.index + 1, position.height);
		if(heightForSpring >= position.height && data.GetTile(position.index + 1, data.GetTargetHeightForTile(position.index + 1, position.height)).type == TileType.Spring)
			return true;
		return false;
	}

	/// <summary>
	/// Unlike the checks above, this one and IsTube test the current cell, not the next index.
	/// </summary>
	public static bool IsTubeEntrance(LevelData data, Position position) {
		if(data.GetTile(position.index, position.height).type == TileType.TubeEntrance)
			return true;
		return false;
	}

	public static bool IsTube(LevelData data, Position position) {
		if(data.GetTile(position.index, position.height).type == TileType.Tube)
			return true;
		return false;
	}
}
