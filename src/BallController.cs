/*
 * The rules of play. The ball stands on a tile (its position) and makes one move per beat. On each
 * beat it lands on the tile it was heading for (an End tile finishes the game) and starts its next
 * move: a Step, or, after a tap within Epsilon before the beat, the move BallActionHelper picks for
 * the tile (JumpUp before a stair, JumpForward over a spike, SpringNext onto a spring, Slide on a
 * tube entrance); on a spring it always springs to the spring's target. A tap within Epsilon after
 * the beat turns the move already started into that move, and the ball blends into it. A move lands
 * on the top tile of its target column it can reach: lower is a JumpDown, none at all a FallDown.
 * The ball dies when a cell on the move's path is taken (a wall; tubes let it through), when it lands
 * on a spike, or when it falls. When the late taps are over, a shield saves a ball that would die by
 * making the tap's move for it, if that move is safe. Near the end of the move the landing tile's
 * pickup and checkpoint are taken and glass tiles the ball falls through break.
 */
using System;
using UnityEngine;

public class BallController : MonoBehaviour, IBeatListener, IInputListener
{
	/// <summary>
	/// Sprite offsets downwards, in units, while waiting and while playing.
	/// </summary>
	public float restVerticalOffset = 0f;
	public float bouncingVerticalOffset = 0f;

	/// <summary>
	/// The moment of the move, from 0 to 1, when the ball lands: pickups, checkpoints, glass and
	/// spikes happen then. A fall kills at fallKillAt.
	/// </summary>
	public float landAt = 0.8f;
	public float fallKillAt = 0.7f;

	[HideInInspector]
	public Ball ball;

	public Action<BallAction> onBallAction = (BallAction action) => { };
	public Action<float> onGlassTileBreakEvent = (float delay) => { };
	public Action<LaneType> onLaneChange = (LaneType lane) => { };
	public Action<LaneType, LaneType> onLaneChangeFromTo = (LaneType from, LaneType to) => { };

	public bool DebugInvincible { get; set; }
	public int LaneChangingIndex { get; private set; }
	/// <summary>
	/// The beat nearest to the last tap, and the time of the tap, on the beat clock.
	/// </summary>
	public float BeatTime { get; private set; }
	public float JumpTime { get; private set; }
	public float Epsilon { get { return GameController.Instance.beatController.beatWindow; } }

	private struct Move
	{
		public BallActionType action;
		public Position target;
		public bool blocked;
		/// <summary>
		/// When the ball dies during the move; below 0 when it survives.
		/// </summary>
		public float killAt;
		public bool bySpikes;
	}

	private Position startPosition;
	private Move current;
	private int beatIndex = -1;
	private int jumpBeat = -1;
	private float beatTime;
	private float beatLength;

	private LevelData Data { get { return GameController.Instance.levelController.level.data; } }
	private bool IsPlaying { get { return GameController.Instance.state == GameState.Playing; } }

	void Start()
	{
		// Registered before the level, so the level sees where the ball landed on each beat.
		GameController.Instance.beatController.AddBeatListener(this);
		GameController.Instance.inputController.AddInputListener(this);
		GameController.Instance.onGameStarted += OnGameStarted;
		GameController.Instance.onBallKilled += OnBallKilled;
		GameController.Instance.onBallFinished += OnBallFinished;
	}

	public void Initialize(Position start)
	{
		ball = Instantiate(Database.Instance.ballPrefab, transform, false);
		ball.Initialize(SaveManager.Instance.GetUsedCharacter(), start);
		startPosition = start;
		current.target = start;
		LaneChangingIndex = -1;
	}

	/// <summary>
	/// The base height of the lane the ball is in, or heading to.
	/// </summary>
	public int GetLane()
	{
		return LaneCalculator.GetLaneHeightForTileHeight(current.target.height, ConfigDatabase.Instance.levelConfig);
	}

	public bool IsBallInStartPosition()
	{
		return ball.GetPosition() == startPosition;
	}

	private void OnGameStarted()
	{
		ball.StartPlaying();
	}

	private void OnBallKilled()
	{
		ball.Kill();
	}

	private void OnBallFinished()
	{
		ball.Finish();
	}

	public void Play(float beatLength)
	{
		this.beatLength = beatLength;
		beatIndex = -1;
		jumpBeat = -1;
	}

	public void Stop()
	{
	}

	public void Beat(int beatIndex, float beatTime)
	{
		if (!IsPlaying)
		{
			return;
		}
		this.beatIndex = beatIndex;
		this.beatTime = beatTime;

		ball.Increment();
		if (Data.endPositions.Contains(ball.GetPosition()))
		{
			GameController.Instance.FinishGame();
			return;
		}
		Apply(Decide(ball.GetPosition(), jumpBeat == beatIndex), false);
	}

	public void EnteringBeat(int beatIndex, float beatTime)
	{
	}

	/// <summary>
	/// Late taps are over: a shield saves the ball now if it is still going to die.
	/// </summary>
	public void LeavingBeat(int beatIndex, float beatTime)
	{
		if (!IsPlaying || !ball.WillBeKilled || GameController.Instance.PlayStats.shields <= 0)
		{
			return;
		}
		var rescue = Decide(ball.GetPosition(), true);
		if (rescue.killAt >= 0f)
		{
			return;
		}
		GameController.Instance.PlayStats.shields--;
		GameController.Instance.onRefreshShieldCounter();
		GameController.Instance.levelController.WiggleTilesOnShieldUsage();
		Apply(rescue, true);
	}

	public void InputOccured(InputEventType inputType)
	{
		if (inputType != InputEventType.Jump || !IsPlaying)
		{
			return;
		}
		var beatController = GameController.Instance.beatController;
		float length = beatController.Timeline.GetBeatLength();
		int nearestBeat = Mathf.RoundToInt(beatController.CurrentTime / length);
		JumpTime = beatController.CurrentTime;
		BeatTime = nearestBeat * length;
		if (Mathf.Abs(BeatTime - JumpTime) >= Epsilon || jumpBeat == nearestBeat)
		{
			return;
		}
		jumpBeat = nearestBeat;
		if (nearestBeat == beatIndex)
		{
			// The beat has passed: the move already started turns into the jump.
			var move = Decide(ball.GetPosition(), true);
			if (move.action != current.action || move.target != current.target)
			{
				Apply(move, true);
			}
		}
	}

	private Move Decide(Position from, bool jump)
	{
		var data = Data;
		var move = new Move();
		move.killAt = -1f;

		Position springTarget;
		if (data.GetTile(from).type == TileType.Spring && data.GetTargetForSpring(from, out springTarget))
		{
			move.action = BallActionType.SpringNow;
			move.target = springTarget;
		}
		else
		{
			move.action = jump ? BallActionHelper.GetActionForTile(data, from) : BallActionType.Step;
			move.target = from + BallActionHelper.GetTargetOffsetForAction(move.action);
			int searchFrom = move.action == BallActionType.JumpUp ? from.height + 1 : from.height;
			move.target.height = data.GetTargetHeightForTile(move.target.index, searchFrom);
		}

		float distance = Mathf.Max(1, move.target.index - from.index);
		foreach (var offset in BallActionHelper.GetOffsetForAction(move.action))
		{
			var cell = from + offset;
			if (!data.GetTile(cell).isEmpty && !Obstacle.IsTube(data, cell))
			{
				var type = data.GetTile(cell).type;
				move.blocked = true;
				move.killAt = Mathf.Max(0f, (offset.index - 0.5f) / distance);
				move.bySpikes = type == TileType.Spike || type == TileType.CeilingSpike;
				return move;
			}
		}

		if (move.target.height < 0)
		{
			move.action = BallActionType.FallDown;
			move.target.height = from.height;
			move.killAt = fallKillAt;
		}
		else if (data.GetTile(move.target).type == TileType.Spike)
		{
			move.killAt = landAt;
			move.bySpikes = true;
		}
		else if (move.action == BallActionType.Step && move.target.height < from.height)
		{
			move.action = BallActionType.JumpDown;
		}
		return move;
	}

	private void Apply(Move move, bool afterBeat)
	{
		var from = ball.GetPosition();
		var data = Data;
		bool dies = move.killAt >= 0f && !DebugInvincible;

		ball.SetWillBeKilled(dies, from.index, move.killAt);
		GameController.Instance.PlayStats.deathCausedBySpikes = dies && move.bySpikes;

		if (!dies)
		{
			var landing = data.GetTile(move.target);
			if (landing.pickupData != null)
			{
				ball.SetWillPickUp(landing, landAt);
			}
			if (landing.type == TileType.Checkpoint)
			{
				ball.SetWillCheckpoint(landing, landAt);
			}
			if (move.action == BallActionType.JumpUp || move.action == BallActionType.JumpForward)
			{
				GameController.Instance.playStatsController.IncrementJumpCount();
				if (move.action == BallActionType.JumpUp)
				{
					GameController.Instance.playStatsController.IncrementJumpUpCount();
				}
				else
				{
					GameController.Instance.playStatsController.IncrementJumpOverSpikesCount();
				}
			}
		}

		if (!move.blocked && move.target.height <= from.height)
		{
			// Glass tiles are empty: the ball breaks each one it falls through.
			for (int height = from.height; height >= 0 && data.GetTile(move.target.index, height).isEmpty; height--)
			{
				if (data.GetTile(move.target.index, height).type == TileType.GlassBreak)
				{
					float delay = landAt * beatLength;
					GameController.Instance.levelController.level.GetTile(move.target.index, height).Break(delay);
					onGlassTileBreakEvent(delay);
				}
			}
		}

		var config = ConfigDatabase.Instance.levelConfig;
		var fromLane = LaneCalculator.GetDifficultyForHeight(current.target.height, config);
		var toLane = LaneCalculator.GetDifficultyForHeight(move.target.height, config);
		current = move;
		if (fromLane != toLane)
		{
			LaneChangingIndex = beatIndex;
			onLaneChange(toLane);
			onLaneChangeFromTo(fromLane, toLane);
		}

		ball.Action(move.action, from.index, move.target.index, move.target.height, beatTime, beatLength, afterBeat);
		onBallAction(new BallAction(move.action, beatIndex));
	}
}
