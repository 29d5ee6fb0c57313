/*
 * Counts well-timed taps during a tutorial section and updates the on-screen objective text.
 * Initialize must run first: it registers for input, opens the tutorial popup and gets the in-game
 * GUI. Each tap is judged against the ball's beat timing. In section 1, reaching the required
 * count of on-beat jumps finishes the game.
 */
using UnityEngine;
using SmartLocalization;

public class TutorialController : MonoBehaviour, IInputListener {

	public int numberOfPerfectJumpsNeeded = 5;

	private int numberOfPerfectJumps;
	private IngameGui gui;
	/// <summary>
	/// Index of the last tile whose jump was counted; it stops repeated taps on one tile from being
	/// counted twice.
	/// </summary>
	private int lastJumpIndex = -1;

	//1-based index
	private int tutorialSection = 1;

	public void Initialize(int tutorialSection) 
	{
		this.tutorialSection = tutorialSection;
		
		GameController.Instance.inputController.AddInputListener(this);
		GameGuiController.Instance.ShowTutorialPopupGui(tutorialSection);
		gui = GameGuiController.Instance.gameGuiPanelManager.CurrentlyOpen as IngameGui;
		if(gui != null)
		{
			var stageInfoText = LanguageManager.Instance.GetTextValue("Tutorial.StageInfo.Message." + tutorialSection);
			gui.ShowTutorialStageInfo(stageInfoText);
			RefreshTutorialMessage();
		}
	}

	/// <summary>
	/// Taps are ignored unless the game is playing, the ball has left its start position and this
	/// section is before the last tutorial section.
	/// </summary>
	public void InputOccured (InputEventType inputType)
	{
		if(GameController.Instance.state != GameState.Playing)
		{
			return;
		}
		if(GameController.Instance.ballController.IsBallInStartPosition ()) 
		{
			return;
		}
		
		if(inputType == InputEventType.Jump && tutorialSection < ConfigDatabase.Instance.tutorialConfig.lastTutorial)
		{	
			var beatTime = GameController.Instance.ballController.BeatTime;
			var jumpTime = GameController.Instance.ballController.JumpTime;
			var epsilon = GameController.Instance.ballController.Epsilon;
			// A tap is on beat when beat time and jump time differ by less than the ball's
			// epsilon.
			if(Mathf.Abs(beatTime - jumpTime) < epsilon)
			{
				Position pos = GameController.Instance.ballController.ball.GetPosition ();
				// Counts only when the ball has moved forward past the last counted tile and is
				// not on a spike tile.
				if (pos.index > lastJumpIndex && GameController.Instance.levelController.level.data.GetTile(pos).type != TileType.Spike)
				{
					lastJumpIndex = pos.index;
					JumpIndicatorController.Instance.SpawnJumpIndicator(pos, true);

					if(tutorialSection == 1)
					{
						numberOfPerfectJumps++;			
						RefreshTutorialMessage();
						if(numberOfPerfectJumps >= numberOfPerfectJumpsNeeded)
						{
							GameController.Instance.FinishGame();
						}
					}
				}
			}
			else
			{
				// An off-beat tap spawns the negative jump indicator at the ball's position.
				JumpIndicatorController.Instance.SpawnJumpIndicator(GameController.Instance.ballController.ball.GetPosition(), false);
			}
		}
	}

	private void RefreshTutorialMessage() {
		if(gui == null)
		{
			return;
		}
		
		if(tutorialSection == 1)
		{
			var message = LanguageManager.Instance.GetTextValue("Tutorial.Objective.Message." + this.tutorialSection);
			// The format gets needed, done and needed; with 5 needed and 3 done the arguments are
			// 5, 3, 5.
			gui.SetTutorialMessage(string.Format(message, numberOfPerfectJumpsNeeded, numberOfPerfectJumps, numberOfPerfectJumpsNeeded));
		}
		else
		{
			var message = LanguageManager.Instance.GetTextValue("Tutorial.Objective.Message." + this.tutorialSection);
			gui.SetTutorialMessage(message);
		}
	}
}
