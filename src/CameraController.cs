/*
 * Moves the game camera after the ball and turns level tiles on and off around the view.
 * Initialize snaps the camera to the ball's lane, builds a grid of tiles indexed by position,
 * hides every tile and subscribes to the music-select events. Update eases a horizontal offset in
 * or out on unscaled time when music selection begins or ends. LateUpdate then feeds that offset
 * into PositionCamera before CullLevel reactivates the tiles near the view.
 */
using UnityEngine;
using System.Collections.Generic;

public class CameraController : MonoBehaviour
{
	public Camera gameCamera;

	public Vector3 offset;

	public float musicSelectOffsetX = -567f;

	public float musicSelectTime = 1.5f;

	public float laneSwitchDuration = 0.5f;

	public float fallStartDelayTime = 0.15f;

	public bool useCulling = true;

	/// <summary>
	/// Makes the first PositionCamera call place the camera directly instead of blending from the
	/// initial previousPosition.
	/// </summary>
	private bool firstFrame = true;

	private Vector3 rawPosition;

	private Vector3 moverPosition;

	private Vector3 previousPosition;

	private int previousBase;

	private int currentBase;

	private float laneSwitchStartTime;

	private bool switching;

	private Tile tileReuse;

	private Tile[,] tiles;

	private float currentMusicSelectXOffset;

	private float previousMusicSelectXOffset;

	private float targetMusicSelectXOffset;

	private float musicSelectStartTime;

	private RiseUp rise;

	public Vector3 RawPosition
	{
		get
		{
			return this.rawPosition;
		}
	}

	public void Initialize()
	{
		this.moverPosition = this.gameCamera.transform.position;
		this.previousPosition = this.moverPosition;
		this.rise = this.gameCamera.GetComponent<RiseUp>();
		Level level = GameController.Instance.levelController.level;
		this.previousBase = (this.currentBase = GameController.Instance.ballController.GetLane());
		this.PositionCamera();
		if (this.useCulling)
		{
			// Grid size follows the level data. Slots with no tile stay null and are skipped
			// during culling, and each tile starts inactive until CullLevel turns it back on.
			this.tiles = new Tile[level.data.tiles.GetLength(0), level.data.tiles.GetLength(1)];
			foreach (Tile tile in level.GetTiles())
			{
				tile.gameObject.SetActive(false);
				this.tiles[tile.data.position.index, tile.data.position.height] = tile;
			}
		}
		GameController.Instance.onBeginMusicSelect += this.OnBeginMusicSelect;
		GameController.Instance.onMusicSelected += this.OnEndMusicSelect;
	}

	private void OnBeginMusicSelect()
	{
		// Slides from no offset to musicSelectOffsetX, -567 by default, over musicSelectTime
		// seconds; OnEndMusicSelect runs the reverse slide.
		this.previousMusicSelectXOffset = 0f;
		this.targetMusicSelectXOffset = this.musicSelectOffsetX;
		this.musicSelectStartTime = Time.unscaledTime;
	}

	private void OnEndMusicSelect(MusicType music)
	{
		this.previousMusicSelectXOffset = this.musicSelectOffsetX;
		this.targetMusicSelectXOffset = 0f;
		this.musicSelectStartTime = Time.unscaledTime;
	}

	private void Update()
	{
		// Unscaled time keeps the slide running while Time.timeScale is zero. InverseLerp clamps t
		// to 0..1, and once the window has passed the offset rests on its target.
		if (Time.unscaledTime <= this.musicSelectStartTime + this.musicSelectTime)
		{
			float t = Mathf.InverseLerp(this.musicSelectStartTime, this.musicSelectStartTime + this.musicSelectTime, Time.unscaledTime);
			this.currentMusicSelectXOffset = Mathf.Lerp(this.previousMusicSelectXOffset, this.targetMusicSelectXOffset, t);
		}
		else
		{
			this.currentMusicSelectXOffset = this.targetMusicSelectXOffset;
		}
	}

	/// <summary>
	/// Runs after every Update, so it sees the ball's position for this frame. It does nothing
	/// while RiseUp is sliding, stops following the ball once the game finishes, and stops culling
	/// only after a failure.
	/// </summary>
	private void LateUpdate()
	{
		if (GameController.Instance == null || GameController.Instance.state == GameState.Uninitialized)
		{
			return;
		}
		if (this.rise.IsSliding)
		{
			return;
		}
		if (GameController.Instance.state != GameState.FinishedSuccess && GameController.Instance.state != GameState.FinishedFailed)
		{
			this.PositionCamera();
		}
		if (this.useCulling && GameController.Instance.state != GameState.FinishedFailed)
		{
			this.CullLevel();
		}
	}

	private void PositionCamera()
	{
		float x = GameController.Instance.ballController.ball.lineX;
		float y = GameController.Instance.ballController.ball.lineY;
		this.currentBase = GameController.Instance.ballController.GetLane();
		float fallDelay = (this.previousBase <= this.currentBase) ? 0f : this.fallStartDelayTime;
		float previousBaseY = (float)this.previousBase * ConfigDatabase.Instance.levelConfig.tileHeight;
		float currentBaseY = (float)this.currentBase * ConfigDatabase.Instance.levelConfig.tileHeight;
		this.rawPosition.x = x;
		// Height is the lane times the tile height, not the ball's lineY, so movement within a
		// lane never moves the camera vertically.
		this.rawPosition.y = (float)this.currentBase * ConfigDatabase.Instance.levelConfig.tileHeight;
		this.moverPosition.x = this.rawPosition.x + this.offset.x + this.currentMusicSelectXOffset;
		this.moverPosition.y = this.rawPosition.y + this.offset.y;
		if (this.firstFrame)
		{
			this.firstFrame = false;
			this.gameCamera.transform.position = this.moverPosition;
		}
		else
		{
			// Blends the previous target with the new one half and half, not the camera's actual
			// position. Targets at x 10 and then 14 put the camera at 12.
			this.gameCamera.transform.position = Vector3.Lerp(this.previousPosition, this.moverPosition, 0.5f);
		}
		this.previousPosition = this.moverPosition;
	}

	private void CullLevel()
	{
		float tileWidth = ConfigDatabase.Instance.levelConfig.tileWidth;
		float tileHeight = ConfigDatabase.Instance.levelConfig.tileHeight;
		float orthographicSize = this.gameCamera.orthographicSize;
		Vector3 position = this.gameCamera.transform.position;
		// The visible rectangle is widened by one tile on every side. Camera x 100, size 5, aspect
		// 2 and tile width 4 give minX 86 and maxX 114, so indices 20 to 28 are scanned.
		float minX = position.x - orthographicSize * this.gameCamera.aspect - tileWidth;
		float maxX = position.x + orthographicSize * this.gameCamera.aspect + tileWidth;
		float minY = position.y - orthographicSize - tileHeight;
		float maxY = position.y + orthographicSize + tileHeight;
		int minIndex = (int)(minX / tileWidth) - 1;
		int maxIndex = (int)(maxX / tileWidth);
		int minHeight = (int)(minY / tileHeight);
		int maxHeight = (int)(maxY / tileHeight) + 1;
		int indexCount = this.tiles.GetLength(0);
		int heightCount = this.tiles.GetLength(1);
		for (int i = minIndex; i <= maxIndex; i++)
		{
			for (int j = minHeight; j <= maxHeight; j++)
			{
				// The casts truncate toward zero and the scan adds spare rows and columns, so this
				// check drops indices outside the grid.
				if (i >= 0 && i < indexCount && j >= 0 && j < heightCount)
				{
					// ReferenceEquals finds empty slots without going through Unity's overloaded
					// null comparison.
					if (!object.ReferenceEquals(this.tiles[i, j], null))
					{
						this.tileReuse = this.tiles[i, j];
						if (minX <= this.tileReuse.transform.position.x && this.tileReuse.transform.position.x <= maxX && minY <= this.tileReuse.transform.position.y && this.tileReuse.transform.position.y <= maxY)
						{
							// A tile inside the rectangle is shown unless hiddenByBeautify is set,
							// and scanned tiles outside it are hidden. A tile outside the scanned
							// range keeps its last state.
							this.tileReuse.gameObject.SetActive(!this.tileReuse.hiddenByBeautify);
							continue;
						}
						this.tileReuse.gameObject.SetActive(false);
					}
				}
			}
		}
	}
}
