/*
 * Moves the terrain editor's camera (the object it sits on) by one tile in the chosen direction
 * while activeController is set; the panel clears it while a text field is being edited.
 */
using UnityEngine;

public class TerrainEditorCameraController : MonoBehaviour
{
	public enum MovingType
	{
		Up,
		Down,
		Right,
		Left
	}

	static TerrainEditorCameraController instance;
	public static TerrainEditorCameraController Instance
	{
		get
		{
			return instance;
		}
	}

	[HideInInspector] public bool activeController = true;

	void Awake()
	{
		instance = this;
	}

	public void MovingCamera(MovingType movingType)
	{
		if (!activeController)
			return;

		ConfigDatabase.LevelConfig config = ConfigDatabase.Instance.levelConfig;
		Vector3 step = Vector3.zero;
		switch (movingType)
		{
			case MovingType.Up:
				step.y = config.tileHeight;
				break;
			case MovingType.Down:
				step.y = -config.tileHeight;
				break;
			case MovingType.Right:
				step.x = config.tileWidth;
				break;
			case MovingType.Left:
				step.x = -config.tileWidth;
				break;
		}
		transform.position += step;
	}
}
