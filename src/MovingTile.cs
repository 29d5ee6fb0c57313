/*
 * Pairs a tile's data with a Left or Right state.
 */
using UnityEngine;

public class MovingTile
{
	public enum State
	{
		Left,
		Right
	}

	public State state;
	public TileData tile;

	public MovingTile(TileData tile, State state)
	{
		this.tile = tile;
		this.state = state;
	}
}
