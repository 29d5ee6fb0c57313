/*
 * Holds a tile's type, position, optional pickup data and empty flag. Clone builds a new TileData
 * through ClassCloneCreator, which copies these public fields one by one.
 */
using UnityEngine;

public class TileData : ICloneableClass
{
	[HideInInspector]
	public bool editorMode = false;

	public TileType type;
	[HideInInspector]
	public Position position;
	[HideInInspector]
	public PickupData pickupData;
	public bool isEmpty;
	
	public TileData(int index, int height, TileType type, bool isEmpty = false)
	{
		this.position = new Position (index,height);
		this.type = type;
		this.isEmpty = isEmpty;
	}

	public TileData ()
	{

	}

	public TileData CreateClone ()
	{
		return (TileData)this.Clone();
	}

	public object Clone ()
	{
		return ClassCloneCreator.Clone<TileData>(this);
	}


}
