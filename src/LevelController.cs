/*
 * Connects a built Level to the running game. It builds a new Level or reuses an existing one,
 * subscribes to GameController events and reacts to beats. Beat advances LevelData's moving tiles,
 * fires the one-time grow, shrink and glass actions for special tiles near the ball, and lights
 * the tile the ball lands on through JumpedOnTile. Data changes come back as calls into Level; for
 * example, LevelData.movingTileMoved ends up in Level.MoveTile. Each BuildLevel adds handlers that
 * OnGameEnded removes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelController : MonoBehaviour, IBeatListener
{
    public Level levelPrefab;
    [HideInInspector] public Level level;
    /// <summary>
    /// Cached by BuildLevel and read by Beat and JumpedOnTile, so one of the BuildLevel overloads
    /// must run first.
    /// </summary>
    private ConfigDatabase.LevelConfig levelConfig;
    /// <summary>
    /// Starts as a no-op, so it can be invoked without a null check. onGlassTileCrackEvent follows
    /// the same pattern.
    /// </summary>
    public System.Action<Tile> onJumpedOnTile = (Tile tile) => { return; };
    public System.Action onGlassTileCrackEvent = () => { return; };
    /// <summary>
    /// Special tiles whose action has already run. A new set is created on each BuildLevel, so each
    /// action fires once per build.
    /// </summary>
    private HashSet<Tile> tilesThatDoneTheirAction = new HashSet<Tile>();

    public void BuildLevel(LevelData levelData)
    {
        levelConfig = ConfigDatabase.Instance.levelConfig;

        level = Instantiate(levelPrefab, transform);
        level.isInEditor = false;
        StartCoroutine(level.BuildLevel(levelData));

        GameController.Instance.onPickup += OnPickUp;
        GameController.Instance.onCheckpoint += OnCheckpoint;
        tilesThatDoneTheirAction = new HashSet<Tile>();
        // Routes moving-tile state changes from the data to the visual tiles via
        // OnMovingTileMoved.
        level.data.movingTileMoved = OnMovingTileMoved;

        GameController.Instance.onBallKilled += OnBallKilled;
        GameController.Instance.onBallFinished += OnBallFinished;
        GameController.Instance.onInitialized += OnGameInitialized;
        GameController.Instance.onGameEnded += OnGameEnded;
    }

    /// <summary>
    /// Reuses an already built Level. Revert resets it instead of recreating its tiles.
    /// </summary>
    public void BuildLevel(Level persistentLevel)
    {
        levelConfig = ConfigDatabase.Instance.levelConfig;

        level = persistentLevel;
        level.gameObject.SetActive(true);
        level.transform.SetParent(transform);
        level.transform.localScale = Vector3.one;
        
        level.Revert();

        GameController.Instance.onPickup += OnPickUp;
        GameController.Instance.onCheckpoint += OnCheckpoint;
        tilesThatDoneTheirAction = new HashSet<Tile>();
        level.data.movingTileMoved = OnMovingTileMoved;

        GameController.Instance.onBallKilled += OnBallKilled;
        GameController.Instance.onBallFinished += OnBallFinished;
        GameController.Instance.onInitialized += OnGameInitialized;
        GameController.Instance.onGameEnded += OnGameEnded;
    }

    /// <summary>
    /// Applies beat 0 as soon as the game initializes, which sets moving-tile states and lights the
    /// starting tile.
    /// </summary>
    private void OnGameInitialized()
    {
        Beat(0, 0);
    }

    public void WiggleTilesOnShieldUsage()
    {
        StartCoroutine(level.WiggleAllTiles());
    }

    /// <summary>
    /// Drops the tiles around the ball, then hides the whole level after 0.9 s. For example, a ball
    /// at index 20 in lane 4 with tilesInOneLane 3 drops columns 14..30 at heights 4..7.
    /// </summary>
    private void OnBallKilled()
    {
        StartCoroutine(DisableLevelAfter(0.9f));

        int lane = GameController.Instance.ballController.GetLane();
        int from = lane;
        int to = lane + ConfigDatabase.Instance.levelConfig.tilesInOneLane;
        int pos = GameController.Instance.ballController.ball.GetPosition().index - 6;

        level.FallDown(pos, pos + 16, from, to);
    }

    private IEnumerator DisableLevelAfter(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        level.gameObject.SetActive(false);
    }

    /// <summary>
    /// Same drop and hide as OnBallKilled, plus the end shine at the ball's final position.
    /// </summary>
    private void OnBallFinished()
    {
        level.SpawnEndShine(GameController.Instance.ballController.ball.GetPosition());
        StartCoroutine(DisableLevelAfter(0.9f));

        int lane = GameController.Instance.ballController.GetLane();
        int from = lane;
        int to = lane + ConfigDatabase.Instance.levelConfig.tilesInOneLane;
        int pos = GameController.Instance.ballController.ball.GetPosition().index - 6;

        level.FallDown(pos, pos + 16, from, to);
    }

    /// <summary>
    /// Removes every handler BuildLevel added, so the next BuildLevel does not stack duplicate
    /// handlers.
    /// </summary>
    void OnGameEnded(bool success)
    {
        GameController.Instance.onPickup -= OnPickUp;
        GameController.Instance.onCheckpoint -= OnCheckpoint;
        GameController.Instance.onBallKilled -= OnBallKilled;
        GameController.Instance.onBallFinished -= OnBallFinished;
        GameController.Instance.onInitialized -= OnGameInitialized;
        GameController.Instance.onGameEnded -= OnGameEnded;
    }

    /// <summary>
    /// Maps a moving tile's type and state to a column offset from its home position.
    /// MovingFromLeft in Right gives +1, MovingFromRight in Left gives -1, and the other states
    /// give 0.
    /// </summary>
    private void OnMovingTileMoved(MovingTile movingTile)
    {
        int offset = 0;
        if (movingTile.tile.type == TileType.MovingFromLeft && movingTile.state == MovingTile.State.Left)
        {
            offset = 0;
        }

        if (movingTile.tile.type == TileType.MovingFromLeft && movingTile.state == MovingTile.State.Right)
        {
            offset = 1;
        }

        if (movingTile.tile.type == TileType.MovingFromRight && movingTile.state == MovingTile.State.Left)
        {
            offset = -1;
        }

        if (movingTile.tile.type == TileType.MovingFromRight && movingTile.state == MovingTile.State.Right)
        {
            offset = 0;
        }

        level.MoveTile(movingTile.tile.position, offset);
    }

    /// <summary>
    /// PickUp runs one frame later through the coroutine below.
    /// </summary>
    private void OnPickUp(TileData tile)
    {
        StartCoroutine(OnPickupCoroutine(tile));
    }

    private IEnumerator OnPickupCoroutine(TileData tile)
    {
        yield return null;
        level.PickUp(tile);
    }

    private void OnCheckpoint(TileData tile)
    {
        level.ActivateCheckpoint(tile);
    }

    /// <summary>
    /// Per-beat update. The data advances first, then special tiles near the ball trigger, then the
    /// landing tile is lit.
    /// </summary>
    public void Beat(int beatIndex, float beatTime)
    {
        level.data.Beat(beatIndex);

        Position ballPosition = GameController.Instance.ballController.ball.GetPosition();
        int lane = GameController.Instance.ballController.GetLane();
        int to = lane + ConfigDatabase.Instance.levelConfig.tilesInOneLane;

        foreach (Tile tile in level.tilesWithSpecialActions)
        {
            // Triggers when the ball is 0 to 2 columns before the tile and the tile's height lies
            // in lane..lane + tilesInOneLane. For example, a tile at index 10 triggers at ball
            // index 8, 9 or 10.
            if (tile.data.position.index - 2 <= ballPosition.index && ballPosition.index <= tile.data.position.index &&
                lane <= tile.data.position.height && tile.data.position.height <= to &&
                !tilesThatDoneTheirAction.Contains(tile))
            {
                float heightOffset = 0f;
                switch (tile.data.type)
                {
                    case TileType.Grow1: heightOffset = 1f * levelConfig.tileHeight; break;
                    case TileType.Shrink1: heightOffset = -1f * levelConfig.tileHeight; break;
                    case TileType.Grow2: heightOffset = 2f * levelConfig.tileHeight; break;
                    case TileType.Shrink2: heightOffset = -2f * levelConfig.tileHeight; break;
                    default: break;
                }
                if (tile.data.type == TileType.Grow1 || tile.data.type == TileType.Grow2 ||
                    tile.data.type == TileType.Shrink1 || tile.data.type == TileType.Shrink2)
                {
                    tile.Grow(heightOffset);
                }

                if (tile.data.type == TileType.GlassBreak)
                {
                    tile.Crack();
                    onGlassTileCrackEvent();
                }

                // Recorded for every type that passes the check, so it never triggers again this
                // build.
                tilesThatDoneTheirAction.Add(tile);
            }
        }

        // Nothing is lit on the beat the ball changes lanes.
        if (beatIndex != GameController.Instance.ballController.LaneChangingIndex)
        {
            // Grown and shrunk tiles keep their original height in data, so the surface the ball
            // lands on lies below a Grow tile by its growth or above a Shrink tile by its shrink.
            // Each check below looks at that offset.
            Tile tile = level.GetTile(ballPosition);
            if (tile != null)
            {
                // basic, start or end tiles
                JumpedOnTile(tile);
            }

            tile = level.GetTile(ballPosition.index, ballPosition.height - 1);
            if (tile != null && tile.data.type == TileType.Grow1)
            {
                // grow 1
                JumpedOnTile(tile);
            }

            tile = level.GetTile(ballPosition.index, ballPosition.height - 2);
            if (tile != null && tile.data.type == TileType.Grow2)
            {
                // grow 2
                JumpedOnTile(tile);
            }

            tile = level.GetTile(ballPosition.index, ballPosition.height + 1);
            if (tile != null && tile.data.type == TileType.Shrink1)
            {
                // shrink 1
                JumpedOnTile(tile);
            }

            tile = level.GetTile(ballPosition.index, ballPosition.height + 2);
            if (tile != null && tile.data.type == TileType.Shrink2)
            {
                // shrink 2
                JumpedOnTile(tile);
            }
        }
    }

    /// <summary>
    /// Colors, glows and bounces the tile. Daily challenges use the difficulty color, and other
    /// runs use the color of the ball's lane.
    /// </summary>
    private void JumpedOnTile(Tile tile)
    {
        ColorType colorType = ColorType.TileEasy;
        if (GameController.Instance.IsDailyChallenge)
        {
            switch (GameController.Instance.dailyChallengeData.difficulty)
            {
                case DailyChallengeDifficulty.Easy: colorType = ColorType.TileEasy; break;
                case DailyChallengeDifficulty.Medium: colorType = ColorType.TileMedium; break;
                case DailyChallengeDifficulty.Hard: colorType = ColorType.TileHard; break;
                // Any difficulty not listed falls back to the hard color.
                default: colorType = ColorType.TileHard; break;
            }
        }
        else
        {
            int lane = GameController.Instance.ballController.GetLane();
            colorType = LaneCalculator.GetColorForHeight(lane, levelConfig);
        }

        tile.Colorize(Database.Instance.GetColor(colorType));
        tile.Glow(true, Database.Instance.GetColor(colorType));
        tile.Boing();
        onJumpedOnTile(tile);
    }

    /// <summary>
    /// IBeatListener members this controller does not use. Only Beat does work.
    /// </summary>
    public void Play(float beatLength)
    {
    }

    public void Stop()
    {
    }

    public void EnteringBeat(int beatIndex, float beatTime)
    {
    }

    public void LeavingBeat(int beatIndex, float beatTime)
    {
    }
}
