/// <summary>
/// The tile types.
/// Enum indices are important and can NOT be changed.
/// </summary>
public enum TileType
{
	/// <summary>
	/// Empty is 0, so a default TileType, such as an unset array element, reads as an empty tile.
	/// </summary>
	Empty = 0,
	Basic = 1,
	Start = 2,
	End = 3,
	Spike = 4,
	CeilingSpike = 5,
	Spring = 6,
	SpringTarget = 7,
	MovingFromRight = 8,
	MovingFromLeft = 9,
	Grow1 = 10,
	Shrink1 = 11,
	Grow2 = 12,
	Shrink2 = 13,
	GlassBreak = 14,
	GlassSafe = 15,
	Checkpoint = 16,
	TubeEntrance = 17,
	Tube = 18
}
