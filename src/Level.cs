/*
 * Turns a LevelData grid into live Tile objects keyed by Position and manages how they look in a
 * run or in the editor. BuildLevel prepares the data, creates one tile per non-empty cell through
 * CreateTile, then runs Prepare (colors, the special-action set, spring dots) and Beautify (merges
 * vertical runs of cylinder tiles into one sized sprite) before notifying GameController. The
 * tiles dictionary is the state every other method shares. Editor helpers such as Insert and
 * DestroyTileAtPosition rewrite it, while game-time helpers (PickUp, MoveTile, FallDown, end
 * shine, record markers, wiggle) look tiles up in it. Revert restores a built level for replay
 * without rebuilding it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Xml.Serialization;

public class Level : MonoBehaviour
{
    public CanvasGroup endShinePrefab;
    public RecordMarker recordMarkerPrefab;
    /// <summary>
    /// The LevelData this level was built from. Revert resets its pickups, and LevelController
    /// reads it every beat.
    /// </summary>
    [HideInInspector] public LevelData data;
    /// <summary>
    /// Passed on to Tile.Initialize and Tile.Revert so tiles can behave differently in the editor.
    /// </summary>
    [HideInInspector] public bool isInEditor;
    /// <summary>
    /// The live shine from SpawnEndShine. DestroyEndShine and Revert remove it.
    /// </summary>
    [HideInInspector] public CanvasGroup endShine;
    /// <summary>
    /// Grow, shrink and glass-break tiles. Prepare rebuilds this set, and LevelController.Beat
    /// scans it to trigger one-time actions near the ball.
    /// </summary>
    [HideInInspector] public HashSet<Tile> tilesWithSpecialActions = new HashSet<Tile>();
    /// <summary>
    /// Holds at most one tile per Position. CreateTile replaces any tile already stored at the same
    /// position.
    /// </summary>
    [HideInInspector] public Dictionary<Position, Tile> tiles = new Dictionary<Position, Tile>();
    /// <summary>
    /// Tracks every spawned marker so that DestroyRecordMarkers and Revert can remove all of them.
    /// </summary>
    [HideInInspector] public List<RecordMarker> recordMarkers = new List<RecordMarker>();

    /// <summary>
    /// Coroutine that builds the level column by column and finishes by calling GameController's
    /// onLevelBuilt.
    /// </summary>
    public IEnumerator BuildLevel(LevelData levelData)
    {
        // The capacity is columns times heights. For example, a 50×8 grid reserves 400 entries,
        // although empty cells never get a tile.
        tiles = new Dictionary<Position, Tile>(levelData.tiles.GetLength(0) * levelData.tiles.GetLength(1));
        data = levelData;
        // Runs before any tile is created, so the TileData each tile is built from already has its
        // isEmpty flag, start and end set.
        data.Prepare();

        for (int index = 0; index < levelData.tiles.GetLength(0); ++index)
        {
            for (int height = 0; height < levelData.tiles.GetLength(1); ++height)
            {
                // CreateTile returns null for Empty cells and for types without a prefab, so those
                // positions stay absent from the tiles dictionary.
                CreateTile(levelData.tiles[index, height]);
            }

            if (index + 1 == 0)
            {
                Prepare();
                Beautify();
                yield return null;
            }
        }
        // Both run only after every column exists, because Prepare looks up a spring's left
        // neighbour and Beautify walks down whole columns.
        Prepare();
        Beautify();
        GameController.Instance.onLevelBuilt();
    }
    /// <summary>
    /// Resets every tile to the neutral color with no glow, then applies per-type setup. Spring
    /// dots and end colors depend on tiles that were created earlier.
    /// </summary>
    void Prepare()
    {
        // A new set on each call, so it holds only the tiles currently in the dictionary.
        tilesWithSpecialActions = new HashSet<Tile>();
        foreach (Tile tile in tiles.Values)
        {
            tile.Colorize(Database.Instance.GetColor(ColorType.TileNeutral));
            tile.Glow(false);

            if (tile.data.type == TileType.Grow1 || tile.data.type == TileType.Grow2
                || tile.data.type == TileType.Shrink1 || tile.data.type == TileType.Shrink2)
            {
                tilesWithSpecialActions.Add(tile);
            }

            if (tile.data.type == TileType.GlassBreak)
            {
                tilesWithSpecialActions.Add(tile);
            }

            // A spring puts a dot on the tile directly to its left (index - 1, same height), and
            // only when that tile is Basic. Any other neighbour gets nothing.
            if (tile.data.type == TileType.Spring)
            {
                Tile target = null;
                if (tiles.TryGetValue(new Position(tile.data.position.index - 1, tile.data.position.height), out target))
                {
                    if (target.data.type == TileType.Basic)
                    {
                        Transform dot = Instantiate(Database.Instance.springDotPrefab);
                        dot.SetParent(target.transform);
                        dot.localPosition = Vector3.zero;
                        dot.localScale = Vector3.one;
                    }
                }
            }

            // End tiles take their lane color from LaneCalculator, which overrides the neutral
            // color set at the top of the loop.
            if (tile.data.type == TileType.End)
            {
                ConfigDatabase.LevelConfig config = ConfigDatabase.Instance.levelConfig;
                ColorType colorType = LaneCalculator.GetColorForHeight(tile.data.position.height, config);
                tile.Colorize(Database.Instance.GetColor(colorType));
            }
        }
    }

    public void Beautify()
    {
        foreach (KeyValuePair<Position, Tile> pair in tiles)
        {
            Beautify(pair.Key, pair.Value);
        }
    }

    /// <summary>
    /// Processes one tile as a possible top of a vertical run. The run is every tile below it, down
    /// to a missing position or a separator. Only the first tile of the run stays visible, and its
    /// cylinder is stretched to cover the whole run.
    /// </summary>
    private void Beautify(Position position, Tile currentTile)
    {
        ConfigDatabase.LevelConfig config = ConfigDatabase.Instance.levelConfig;

        // Defaults to true. Only the run handling below can change it.
        currentTile.single = true;

        // Tiles without a cylinder sprite never start a run and are left untouched here.
        if (currentTile.cylinderSprite == null)
        {
            return;
        }

        // A tile with a cylinder directly above it is not the top of its run, so it is skipped.
        // This way each run is handled once, from the top. A separator tile always starts its own
        // run.
        if (currentTile.beautifySeparator == false && tiles.ContainsKey(new Position(position.index, position.height + 1)) && tiles[new Position(position.index, position.height + 1)].cylinderSprite != null)
        {
            //highest part of a stack
            return;
        }
        LinkedList<Tile> stack = new LinkedList<Tile>();
        Position cursor = position;
        stack.AddLast(currentTile);
        while (true)
        {
            Tile nextTile = null;
            --cursor.height;
            // A missing position ends the walk. Tiles without a cylinder sprite are stepped over
            // without ending it.
            if (tiles.TryGetValue(cursor, out nextTile) == false)
            {
                break;
            }
            // this cursed shit is needed to show shurnken ladders on screen
            // even thou, they are technically on the same place height/index
            if (nextTile.beautifySeparator)
            {
                break;
            }

            if (nextTile.cylinderSprite != null)
            {
                stack.AddLast(nextTile);
            }
        }

        if (stack.Count > 1)
        {
            Tile lowestTile = stack.First.Value;
            // The height covers the whole run. For example, 3 stacked tiles give 2 * spriteHeight
            // + smallHeight. lowestTile is the first entry, which is the tile the walk started
            // from.
            lowestTile.SetCylinderSize(new Vector2(config.spriteWidth, (stack.Count - 1) * config.spriteHeight + config.smallHeight));

            // Every other tile in the run is deactivated and flagged hiddenByBeautify. FallDown
            // and SpawnRecordMarker use these to skip them.
            foreach (Tile tile in stack)
            {
                if (tile != lowestTile)
                {
                    tile.gameObject.SetActive(false);
                    tile.hiddenByBeautify = true;
                }
                else
                {
                    tile.gameObject.SetActive(true);
                    tile.hiddenByBeautify = false;
                }
            }

            lowestTile.single = false;

            //stack is treated as a single-size tile when it contains e.g.
            //shrinken tile is height 1, and stack consists of two tiles (in half of a tile size)
            if (lowestTile.data.type == TileType.Shrink1 && stack.Count == 2)
            {
                lowestTile.single = true;
            }

            //shrinken tile is height 2, and stack consists of three tiles (in 2/3 of a tile size)
            if (lowestTile.data.type == TileType.Shrink2 && stack.Count == 3)
            {
                lowestTile.single = true;
            }
        }
        else
        {
            // A lone cylinder tile is shown at the small height. Grow tiles still count as not
            // single.
            Tile lowestTile = stack.First.Value;
            lowestTile.gameObject.SetActive(true);
            lowestTile.hiddenByBeautify = false;
            lowestTile.SetCylinderSize(new Vector2(config.spriteWidth, config.smallHeight));

            if (lowestTile.data.type == TileType.Grow1 || lowestTile.data.type == TileType.Grow2)
            {
                lowestTile.single = false;
            }
        }
    }

    /// <summary>
    /// Returns a built level to its starting state so it can be replayed without rebuilding tiles.
    /// </summary>
    public void Revert()
    {
        // Stops this component's coroutines (end-shine fade, wiggle) before the shine they animate
        // is destroyed.
        StopAllCoroutines();
        DestroyEndShine();
        DestroyRecordMarkers();

        // Clears the picked-up flags in the data so pickups count again.
        data.Revert();

        foreach (KeyValuePair<Position, Tile> pair in tiles)
        {
            pair.Value.Revert(isInEditor, ConfigDatabase.Instance.levelConfig.tilesInOneLane);

            // Restores the lane color on End tiles, matching what Prepare set at build time.
            if (pair.Value.data.type == TileType.End)
            {
                ConfigDatabase.LevelConfig config = ConfigDatabase.Instance.levelConfig;
                ColorType colorType = LaneCalculator.GetColorForHeight(pair.Value.data.position.height, config);
                pair.Value.Colorize(Database.Instance.GetColor(colorType));
            }
        }
    }

    /// <summary>
    /// Returns null when no tile exists at the position.
    /// </summary>
    public Tile GetTile(Position position)
    {
        Tile tile = null;
        tiles.TryGetValue(position, out tile);
        return tile;
    }

    public Tile GetTile(int index, int height)
    {
        return GetTile(new Position(index, height));
    }

    public int GetTileHeight(int index)
    {
        return GetTiles()[index].data.position.height;
    }

    /// <summary>
    /// Returns a new list, so callers can add or destroy tiles while iterating it.
    /// </summary>
    public List<Tile> GetTiles()
    {
        List<Tile> list = new List<Tile>();
        foreach (Tile tile in tiles.Values)
        {
            list.Add(tile);
        }
        return list;
    }

    /// <summary>
    /// Does nothing when no tile stands at the pickup's position. ActivateCheckpoint below follows
    /// the same rule.
    /// </summary>
    public void PickUp(TileData tileData)
    {
        Tile tile = null;
        if (tiles.TryGetValue(tileData.position, out tile))
        {
            tile.DoPickup();
        }
    }

    public void ActivateCheckpoint(TileData tileData)
    {
        Tile tile = null;
        if (tiles.TryGetValue(tileData.position, out tile))
        {
            tile.ActivateCheckpoint();
        }
    }

    /// <summary>
    /// Instantiates the prefab for a tile type under this level, places it from grid coordinates
    /// and registers it. Returns null when nothing should be placed.
    /// </summary>
    public Tile CreateTile(TileData data)
    {
        ConfigDatabase.LevelConfig config = ConfigDatabase.Instance.levelConfig;
        Tile prefab = data != null ? Database.Instance.GetTilePrefab(data.type) : null;
        // Null data, a type without a prefab, and Empty all yield no tile.
        if (prefab == null || data == null || data.type == TileType.Empty)
        {
            return null;
        }
        // destroying previously created tile
        Tile runtimeTile = null;
        // The dictionary entry is removed at once, so the Add below cannot hit a duplicate key.
        if (tiles.TryGetValue(data.position, out runtimeTile))
        {
            Destroy(runtimeTile.gameObject);
            tiles.Remove(data.position);
        }

        // Grid to local space. For example, index 3 with tileWidth 100 gives x = 300, and height 2
        // with tileHeight 80 gives y = 160.
        float xOffset = data.position.index * config.tileWidth;
        float yOffset = data.position.height * config.tileHeight;
        float zOffset = 0f;
        Tile tile = Instantiate(prefab, new Vector3(xOffset, yOffset, zOffset), Quaternion.identity, transform);
        tiles.Add(data.position, tile);
        tile.data = data.CreateClone();
        tile.Initialize(isInEditor, config.tilesInOneLane);
        return tile;
    }

    /// <summary>
    /// Editor shift of every tile at or after fromIndex within heights minHeight..maxHeight
    /// (inclusive): one column right, or one column left when deInsert is set.
    /// </summary>
    public void Insert(int fromIndex, int minHeight, int maxHeight, bool deInsert = false)
    {
        if (deInsert)
        {
            // When removing, the column at fromIndex itself stays put. Tiles from fromIndex + 1
            // move left onto it, and CreateTile replaces whatever stood there.
            ++fromIndex;
        }

        LinkedList<TileData> insertedTiles = new LinkedList<TileData>();
        // The tiles are collected first, because the dictionary cannot change while it is
        // enumerated.
        foreach (Tile tile in tiles.Values)
        {
            if (tile.data.position.index >= fromIndex && tile.data.position.height >= minHeight && tile.data.position.height <= maxHeight)
            {
                insertedTiles.AddLast(tile.data);
            }
        }

        // Destroys each tile at its old position, then shifts its data. For example, inserting at
        // 5 moves the tile at (5, 2) to (6, 2).
        foreach (TileData tileData in insertedTiles)
        {
            DestroyTileAtPosition(tileData.position);
            if (deInsert)
            {
                --tileData.position.index;
            }
            else
            {
                ++tileData.position.index;
            }

        }

        // The tiles are recreated only after all are destroyed. Otherwise a tile rebuilt at column
        // 6 would be destroyed when the tile originally at column 6 is processed.
        foreach (TileData tileData in insertedTiles)
        {
            CreateTile(tileData);
        }
    }

    /// <summary>
    /// The dictionary is cleared immediately, even though Unity's Destroy removes the objects later
    /// in the frame.
    /// </summary>
    public void DestroyAllTiles()
    {
        foreach (Tile tile in tiles.Values)
        {
            Destroy(tile.gameObject);
        }
        tiles.Clear();
    }

    public void DestroyTileAtPosition(Position position)
    {
        Tile tile = null;
        if (tiles.TryGetValue(position, out tile))
        {
            Destroy(tile.gameObject);
            tiles.Remove(position);
        }
    }

    /// <summary>
    /// Converts a column offset into a distance for Tile.MoveTo. For example, offset -1 gives
    /// -tileWidth. A missing tile only logs a warning.
    /// </summary>
    public void MoveTile(Position from, int offset)
    {
        Tile fromTile = GetTile(from);
        if(fromTile != null)
        {
            fromTile.MoveTo(ConfigDatabase.Instance.levelConfig.tileWidth * offset);
        }
        else
        {
            Logger.LogWarning("From tile is null: " + from);
        }
    }

    /// <summary>
    /// Drops tiles in an inclusive index and height rectangle. Inactive tiles, including those
    /// hidden by Beautify, are skipped.
    /// </summary>
    public void FallDown(int minIndex, int maxIndex, int minHeight, int maxHeight)
    {
        Tile tile = null;

        for (int index = minIndex; index <= maxIndex; ++index)
        {
            for (int height = minHeight; height <= maxHeight; ++height)
            {
                tile = GetTile(new Position(index, height));
                if (tile != null && tile.gameObject.activeInHierarchy)
                {
                    tile.FallDown(0.2f);
                }
            }
        }
    }

    /// <summary>
    /// The shine is always instantiated. It is only attached to a tile when one exists at the
    /// position.
    /// </summary>
    public void SpawnEndShine(Position position)
    {
        // Create shine
        endShine = Instantiate(endShinePrefab);

        // Move shine to current level position
        Tile tile = GetTile(position);
        if (tile != null)
        {
            endShine.transform.SetParent(tile.transform);
            // As the first sibling, the shine is drawn behind the tile's other UI children.
            endShine.transform.SetAsFirstSibling();
            endShine.transform.localPosition = Vector3.zero;
            endShine.transform.localScale = Vector3.one;
        }

        // Fade the shine ;)
        StartCoroutine(FadeInEndShineCoroutine());
    }

    public void DestroyEndShine()
    {
        if (endShine != null)
        {
            Destroy(endShine.gameObject);
        }
    }

    /// <summary>
    /// Beautify hides all but one tile of a run, so this searches upward from the position over at
    /// most 5 heights (height to height + 4) for a visible tile to hold the marker.
    /// </summary>
    public void SpawnRecordMarker(Position position)
    {

        Tile tile = null;
        Position tempPos = new Position(position.index, position.height);
        while (tempPos.height < position.height + 5)
        {
            if (tiles.TryGetValue(tempPos, out tile) && tile.hiddenByBeautify == false)
            {
                break;
            }
            tempPos.height++;
        }
        // Move record marker to tile position
        if (tile != null)
        {
            RecordMarker recordMarker = Instantiate(recordMarkerPrefab);
            recordMarkers.Add(recordMarker);
            recordMarker.transform.SetParent(tile.transform);
            // As the last sibling, the marker draws above the tile's other UI children.
            recordMarker.transform.SetAsLastSibling();
            recordMarker.transform.localPosition = Vector3.zero;
            recordMarker.transform.localScale = Vector3.one;
        }
    }

    public void DestroyRecordMarkers()
    {
        foreach (var recordMarker in recordMarkers)
        {
            Destroy(recordMarker.gameObject);
        }
        recordMarkers.Clear();
    }

    /// <summary>
    /// Fades the shine's alpha linearly from 0 to 1 over 1.5 seconds of game time.
    /// </summary>
    IEnumerator FadeInEndShineCoroutine()
    {
        float startTime = Time.time;
        float endTime = startTime + 1.5f;
        endShine.alpha = 0f;
        while (Time.time < endTime)
        {
            // For example, 0.75 s after the start the alpha is 0.5.
            endShine.alpha = Mathf.InverseLerp(startTime, endTime, Time.time);
            yield return null;
        }
        // Sets the alpha to exactly 1, since the last frame inside the loop can stop short of it.
        endShine.alpha = 1f;
        yield return null;
    }

    /// <summary>
    /// Shakes every tile vertically four times, 0.08 s apart, then snaps all of them back to their
    /// recorded positions.
    /// </summary>
    public IEnumerator WiggleAllTiles()
    {
        int height = 0;
        int direction = 0;

        Vector3 offset = new Vector3(0, 0, 0);
        Vector3 target = new Vector3(0, 0, 0);

        List<RectTransform> rectList = new List<RectTransform>();
        List<Vector3> originalPositions = new List<Vector3>();

        foreach (Tile tile in tiles.Values)
        {
            rectList.Add(tile.GetComponent<RectTransform>());
        }

        foreach (RectTransform rect in rectList)
        {
            originalPositions.Add(rect.position);
        }

        for (int i = 0; i < 4; ++i)
        {
            foreach (RectTransform rect in rectList)
            {
                // Integer Random.Range excludes its max. So the multiplier is 0..2 and the
                // direction is -1..1, which moves each tile between -2 and +2 units per step.
                height = Random.Range(0, 3);
                direction = Random.Range(-1, 2);

                offset.y = direction;

                rect.Translate(offset * height);
            }

            yield return new WaitForSeconds(0.08f);
        }

        // Positions are restored by list order, matching the order in which they were recorded.
        for (int i = 0; i < rectList.Count; ++i)
        {
            rectList[i].transform.position = originalPositions[i];
        }
        yield break;
    }
}
