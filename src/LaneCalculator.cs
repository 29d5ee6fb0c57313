/*
 * Maps tile heights to difficulty bands that are tilesInOneLane rows tall. For a height it gives
 * the band's LaneType, its tile colour, or the height where the band starts. The overloads that
 * take a LevelConfig only read tilesInOneLane from it.
 */
using SmartLocalization;

public class LaneCalculator
{
    public static ColorType GetColorForHeight(int height, ConfigDatabase.LevelConfig config)
    {
        return GetColorForHeight(height, config.tilesInOneLane);
    }

    public static ColorType GetColorForHeight(int height, int tilesInOneLane)
    {
        ColorType color = ColorType.TileEasy;

        // With tilesInOneLane of 10, heights 0–9 are Easy, 10–19 Medium, 20–29 Hard, and 30 and
        // above Bonus. Negative heights fall into Easy.
        if (height < tilesInOneLane)
        {
            color = ColorType.TileEasy;
        }
        else if (height >= tilesInOneLane && height < tilesInOneLane * 2)
        {
            color = ColorType.TileMedium;
        }
        else if (height >= tilesInOneLane * 2 && height < tilesInOneLane * 3)
        {
            color = ColorType.TileHard;
        }
        else
        {
            color = ColorType.TileBonus;
        }
		return color;
	}

    public static ColorType GetColorForLaneType(LaneType laneType)
    {
        ColorType color;

        switch (laneType)
        {
            case LaneType.Easy:
                color = ColorType.TileEasy;
                break;
            case LaneType.Medium:
                color = ColorType.TileMedium;
                break;
            case LaneType.Hard:
                color = ColorType.TileHard;
                break;
            case LaneType.Bonus:
                color = ColorType.TileBonus;
                break;
            // Lane types not listed here fall back to TileEasy.
            default:
                color = ColorType.TileEasy;
                break;
        }

        return color;
    }

    public static LaneType GetDifficultyForHeight(int height, ConfigDatabase.LevelConfig config)
    {
        return GetDifficultyForHeight(height, config.tilesInOneLane);
    }

    public static LaneType GetDifficultyForHeight(int height, int tilesInOneLane)
    {
        LaneType difficulty = LaneType.Easy;

        // The bands match GetColorForHeight, so GetColorForLaneType of this result equals
        // GetColorForHeight for the same height.
        if (height < tilesInOneLane)
        {
            difficulty = LaneType.Easy;
        }
        else if (height >= tilesInOneLane && height < tilesInOneLane * 2)
        {
            difficulty = LaneType.Medium;
        }
        else if (height >= tilesInOneLane * 2 && height < tilesInOneLane * 3)
        {
            difficulty = LaneType.Hard;
        }
        else
        {
            difficulty = LaneType.Bonus;
        }
		return difficulty;
	}

	public static int GetLaneHeightForTileHeight(int tileHeight, ConfigDatabase.LevelConfig levelConfig)
	{
		int tilesInOneLane = levelConfig.tilesInOneLane;
		// Integer division truncates toward zero and then multiplies back: height 27 with 10 per
		// lane gives 20. A tilesInOneLane of 0 throws DivideByZeroException.
		return tileHeight / tilesInOneLane * tilesInOneLane;
	}

}
