/*
 * Places StartMachine objects at grid positions in world space. Initialize spawns the level's
 * start machine at the level start position and subscribes OnBallFinished to the ball-finished
 * event. DropDownBall, SkipIntroAnim and DropAnimationTime all go through that machine, so
 * Initialize must run first. On each finish, a machine found in endMachines at the ball's position
 * gets ComeInEmpty; otherwise one is spawned there first.
 */
using UnityEngine;
using System.Collections.Generic;

public class StartMachineController : MonoBehaviour {

	/// <summary>
	/// Machine prefab.
	/// </summary>
	public StartMachine machinePrefab;

	/// <summary>
	/// Current level machine.
	/// </summary>
	private StartMachine startMachine;

	/// <summary>
	/// Collection of end machines.
	/// </summary>
	private Dictionary<Position, StartMachine> endMachines = new Dictionary<Position, StartMachine>();


	/// <summary>
	/// Gets the drop animation time.
	/// </summary>
	/// <value>The drop animation time.</value>
	public float DropAnimationTime { get{ return startMachine.dropAnimationTime; } }

	/// <summary>
	/// Initializes controller.
	/// </summary>
	public void Initialize()
	{
		float xPos = GameController.Instance.levelController.level.data.startPosition.index;
		int height = GameController.Instance.levelController.level.data.startPosition.height;

		startMachine = SpawnMachine (xPos, height);

		GameController.Instance.onBallFinished += OnBallFinished;
	}

	public void DropDownBall(bool skipIntroAnim)
	{
		startMachine.ComeInFull ();
		// Firing the skip trigger right after ComeInFull cuts the intro short.
		if (skipIntroAnim)
			SkipIntroAnim ();
	}

	public void SkipIntroAnim()
	{
		startMachine.SkipIntroAnim ();
	}

	/// <summary>
	/// Called when ball finished level.
	/// </summary>
	void OnBallFinished()
	{
		StartMachine machine = null;

		// Matching the ball's position as a key depends on Position's equality.
		if (endMachines.TryGetValue(GameController.Instance.ballController.ball.GetPosition(), out machine))
		{
			machine.ComeInEmpty();
		}
		else
		{			
			machine = SpawnMachine(GameController.Instance.ballController.ball.GetPosition().index, GameController.Instance.ballController.ball.GetPosition().height);
			machine.ComeInEmpty();
		}
	}

	private StartMachine SpawnMachine(float rootIndex, int rootHeight)
	{
		StartMachine machine = Instantiate (machinePrefab);

		//Transform parent
		machine.transform.SetParent(transform);
		// SetParent keeps world scale by default, so local scale is reset afterwards.
		machine.transform.localScale = Vector3.one;

		float tileWidth   = ConfigDatabase.Instance.levelConfig.tileWidth;
		float tileHeight  = ConfigDatabase.Instance.levelConfig.tileHeight;

		//Transform
		float xPos = rootIndex * tileWidth;
		// For example, index 3 and height 2 with 1.5 by 1 tiles give (4.5, 2, 0).
		float yPos = rootHeight * tileHeight;

		machine.transform.position = new Vector3 (xPos, yPos, 0.0f);

		return machine;
	}



}
