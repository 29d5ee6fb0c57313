/*
 * Holds a level's tile grid, indexed [index, height], and the derived state gameplay reads from
 * it. Prepare must run once tiles is assigned: it computes each cell's isEmpty flag from the tile
 * and its vertical neighbours, links springs to targets, and records moving tiles, the start and
 * the end positions. During play, Beat toggles each nearby moving tile between two cells and
 * reports it through movingTileMoved. CalculateTargetHeight and the pickup queries read the grid
 * through GetTile, which accepts out-of-range positions. Instances come from CreateFromArray or a
 * saved file.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

[System.Serializable]
public class LevelData
{
    /// <summary>
    /// First dimension is the column index, second is the height.
    /// </summary>
    public TileData[,] tiles;
    /// <summary>
    /// GetCheckpointValue reports -1 for positions missing here.
    /// </summary>
    public Dictionary<Position, int> checkpointValues = new Dictionary<Position, int>();
    public Position startPosition;
    public HashSet<Position> endPositions;
    /// <summary>
    /// Starts as a no-op. LevelController assigns its own handler after building.
    /// </summary>
    public System.Action<MovingTile> movingTileMoved = (MovingTile movingTile) => { return; };

    /// <summary>
    /// Maps each spring's position to the SpringTarget found by FindSpringTarget.
    /// </summary>
    private Dictionary<Position, Position> springLinks = new Dictionary<Position, Position>();
    private HashSet<MovingTile> movingTiles = new HashSet<MovingTile>();

    public TileData GetTile(Position position)
    {
        return GetTile(position.index, position.height);
    }

    /// <summary>
    /// Outside the grid, returns a new Empty TileData that is not stored, so changes to it never
    /// reach the grid.
    /// </summary>
    public TileData GetTile(int index, int height)
    {
        if (0 <= index && index < tiles.GetLength(0) && 0 <= height && height < tiles.GetLength(1))
        {
            return tiles[index, height];
        }
        return new TileData(index, height, TileType.Empty, true);
    }

    public int GetCheckpointValue(Position position)
    {
        int value = -1;

        if (checkpointValues.ContainsKey(position))
        {
            value = checkpointValues[position];
        }

        return value;
    }

    public bool GetTargetForSpring(Position position, out Position target)
    {
        return springLinks.TryGetValue(position, out target);
    }

    /// <summary>
    /// The rules below run in order, and later ones override earlier ones. For example, a Shrink1
    /// sitting directly above a Grow1 ends up empty, because the shrink rule runs after the grow
    /// rule.
    /// </summary>
    public void Prepare()
    {
        springLinks = new Dictionary<Position, Position>();
        movingTiles = new HashSet<MovingTile>();
        endPositions = new HashSet<Position>();

        for (int index = 0; index < tiles.GetLength(0); ++index)
        {
            for (int height = 0; height < tiles.GetLength(1); ++height)
            {
                tiles[index, height].isEmpty = tiles[index, height].type == TileType.Empty;

                // A cell one above a Grow1 or Grow2, or two above a Grow2, counts as filled even
                // when its own type is Empty.
                if (GetTile(index, height - 1).type == TileType.Grow1 || GetTile(index, height - 1).type == TileType.Grow2)
                {
                    tiles[index, height].isEmpty = false;
                }

                if (GetTile(index, height - 2).type == TileType.Grow2)
                {
                    tiles[index, height].isEmpty = false;
                }

                if (tiles[index, height].type == TileType.Shrink1 || tiles[index, height].type == TileType.Shrink2)
                {
                    tiles[index, height].isEmpty = true;
                }

                // The cell directly below a Shrink2 also counts as empty.
                if (GetTile(index, height + 1).type == TileType.Shrink2)
                {
                    tiles[index, height].isEmpty = true;
                }

                if (tiles[index, height].type == TileType.Spring)
                {
                    FindSpringTarget(tiles[index, height]);
                }

                if (tiles[index, height].type == TileType.MovingFromRight)
                {
                    // FromRight tiles start in state Right and FromLeft tiles in state Left.
                    movingTiles.Add(new MovingTile(tiles[index, height], MovingTile.State.Right));
                }

                if (tiles[index, height].type == TileType.MovingFromLeft)
                {
                    movingTiles.Add(new MovingTile(tiles[index, height], MovingTile.State.Left));
                }

                if(tiles[index, height].type == TileType.GlassBreak)
                {
                    // Glass tiles count as solid only in debug mode, and this overrides every rule
                    // above.
                    if (ALLETOR.DebugMode.IsDebug)
                    {
                        tiles[index, height].isEmpty = false;
                    }
                    else
                    {
                        tiles[index, height].isEmpty = true;
                    }
                }

                if (tiles[index, height].type == TileType.Start)
                {
                    // If several Start tiles exist, the last one scanned wins.
                    startPosition = tiles[index, height].position;
                }

                if (tiles[index, height].type == TileType.End)
                {
                    endPositions.Add(tiles[index, height].position);
                }
            }
        }
        Logger.Log("Preapre finished");
    }

    public void Revert()
    {
        for (int index = 0; index < tiles.GetLength(0); ++index)
        {
            for (int height = 0; height < tiles.GetLength(1); ++height)
            {
                if (tiles[index, height].pickupData != null)
                {
                    tiles[index, height].pickupData.isPickedUp = false;
                }
            }
        }
    }

    /// <summary>
    /// Counts pickups of one type in heights [min, max) across all columns. Heights outside the
    /// grid go through GetTile instead of the array.
    /// </summary>
    public int CountPickups(int minHeightInclusive, int maxHeightExclusive, PickupType pickupType)
    {
        int count = 0;

        for (int index = 0; index < tiles.GetLength(0); ++index)
        {
            for (int height = minHeightInclusive; height < maxHeightExclusive; ++height)
            {
                if (GetTile(index, height).pickupData != null && GetTile(index, height).pickupData.type == pickupType)
                {
                    ++count;
                }
            }
        }

        return count;
    }

    /// <summary>
    /// Same scan as CountPickups, but returns the tiles in column-then-height order.
    /// </summary>
    public LinkedList<TileData> ListPickups(int minHeightInclusive, int maxHeightExclusive, PickupType pickupType)
    {
        LinkedList<TileData> listOfTiles = new LinkedList<TileData>();
        for (int index = 0; index < tiles.GetLength(0); ++index)
        {
            for (int height = minHeightInclusive; height < maxHeightExclusive; ++height)
            {
                TileData tileData = GetTile(index, height);

                if (tileData.pickupData != null && tileData.pickupData.type == pickupType)
                {
                    listOfTiles.AddLast(GetTile(index, height));
                }
            }
        }

        return listOfTiles;
    }

    /// <summary>
    /// Scans the column to the right of the spring, from the spring's height upward. The first
    /// SpringTarget becomes its link, and none is stored if there is no match.
    /// </summary>
    void FindSpringTarget(TileData springTile)
    {
        int index = springTile.position.index + 1;
        for (int height = springTile.position.height; height < tiles.GetLength(1); ++height)
        {
            if (GetTile(index, height).type == TileType.SpringTarget)
            {
                springLinks.Add(springTile.position, tiles[index, height].position);
                break;
            }
        }
    }

    /// <summary>
    /// For an empty cell, scans down to the nearest non-empty one. For a filled cell, scans up to
    /// the top of its filled run. For example, with heights 0..2 filled and 3 empty, querying
    /// height 1 or height 5 both return 2.
    /// </summary>
    private int CalculateTargetHeight(int index, int height)
    {
        int targetHeight = 0;

        if (GetTile(index, height).isEmpty == true)
        {
            int i = height;
            for (; i >= 0; --i)
            {
                if (GetTile(index, i).isEmpty == false)
                {
                    break;
                }
            }
            // Ends at -1 when nothing at or below the height is filled.
            targetHeight = i;
        }
        else
        {
            int i = height + 1;
            for (; i < tiles.GetLength(1); ++i)
            {
                if (GetTile(index, i).isEmpty == true)
                {
                    break;
                }
            }
            targetHeight = i - 1;
        }

        return targetHeight;
    }

    /// <summary>
    /// Only moving tiles from 7 columns behind to 15 columns ahead of the ball update. The others
    /// keep their last state and are not reported.
    /// </summary>
    public void Beat(int beatIndex)
    {
        Position ballPosition = GameController.Instance.ballController.ball.GetPosition();
        int BACK_RANGE = 7;
        int FRONT_RANGE = 15;

        foreach (MovingTile movingTile in movingTiles)
        {
            if (movingTile.tile.position.index >= ballPosition.index - BACK_RANGE &&
                movingTile.tile.position.index <= ballPosition.index + FRONT_RANGE)
            {
                DoMovingTile(movingTile, beatIndex);
            }
        }
    }

    /// <summary>
    /// Every four beats a tile swaps cells on beats 0 and 2 (mod 4), and odd beats keep its state.
    /// For example, a FromRight tile goes Left on beat 4 and Right on beat 6.
    /// </summary>
    private void DoMovingTile(MovingTile movingTile, int beatIndex)
    {
        if (movingTile.tile.type == TileType.MovingFromRight)
        {
            if (beatIndex % 4 == 0)
            {
                movingTile.state = MovingTile.State.Left;
            }

            if (beatIndex % 4 == 2)
            {
                movingTile.state = MovingTile.State.Right;
            }
        }

        if (movingTile.tile.type == TileType.MovingFromLeft)
        {
            if (beatIndex % 4 == 0)
            {
                movingTile.state = MovingTile.State.Right;
            }

            if (beatIndex % 4 == 2)
            {
                movingTile.state = MovingTile.State.Left;
            }
        }

        // Exactly one of the two cells is solid. A FromRight tile in Left fills its neighbour at
        // index - 1 and empties its own cell.
        if (movingTile.tile.type == TileType.MovingFromRight)
        {
            movingTile.tile.isEmpty = movingTile.state == MovingTile.State.Left;
            GetTile(movingTile.tile.position.index - 1, movingTile.tile.position.height).isEmpty = movingTile.state == MovingTile.State.Right;
        }

        if (movingTile.tile.type == TileType.MovingFromLeft)
        {
            movingTile.tile.isEmpty = movingTile.state == MovingTile.State.Right;
            GetTile(movingTile.tile.position.index + 1, movingTile.tile.position.height).isEmpty = movingTile.state == MovingTile.State.Left;
        }
        movingTileMoved(movingTile);
    }

    public int GetTargetHeightForTile(int index, int height)
    {
        return CalculateTargetHeight(index, height);
    }

    public int GetTargetHeightForTile(Position position)
    {
        return CalculateTargetHeight(position.index, position.height);
    }

    /// <summary>
    /// The input array is [row, column] with row 0 at the top, so rows are flipped. For example,
    /// with 3 rows, array[0, 2] becomes tiles[2, 2] at height 2.
    /// </summary>
    public static LevelData CreateFromArray(int[,] array)
    {
        int heightDimension = array.GetLength(0);
        int indexDimension = array.GetLength(1);
        TileData[,] tiles = new TileData[indexDimension, heightDimension];
        int index;
        int height;
        for (index = 0; index < indexDimension; ++index)
        {
            for (height = 0; height < heightDimension; ++height)
            {
                tiles[index, heightDimension - 1 - height] = new TileData(index, heightDimension - 1 - height, (TileType)array[height, index], false);
            }
        }

        LevelData data = new LevelData();
        data.tiles = tiles;

        return data;
    }

    /// <summary>
    /// Loads the named level through SerializedLevelDataManager from the resources directory as a
    /// Level file.
    /// </summary>
    public static LevelData CreateFromSave(string saveName)
    {
        SerializedLevelDataManager manager = new SerializedLevelDataManager();
        return manager.LoadLevelData(saveName, FileManager.DirectoryType.ResourcesDirectory, FileManager.FileType.Level);
    }

    /// <summary>
    /// Logs every tile's position and its target height from GetTargetHeightForTile.
    /// </summary>
    public void ListAllTiles()
    {
        TileData tile;
        TileData[,] tileList = this.tiles;
        int indexDimension = tileList.GetLength(0);
        int heightDimension = tileList.GetLength(1);
        for (int i = 0; i < indexDimension; i++)
        {
            for (int j = 0; j < heightDimension; j++)
            {
                tile = tileList[i, j];
                Logger.Log("tile index: " + tile.position.index + " tile height: " + tile.position.height, "00ffff");
                Logger.Log("----" + GetTargetHeightForTile(tile.position) + "\n", "ff0000");
            }
        }
    }
}
