/*
 * Debug-only overlay for the running game that hides itself unless DebugMode.IsDebug. Each frame
 * it labels the current stage or daily challenge section. Its buttons toggle ball invincibility,
 * end the game, pad the collected points or grant coins.
 */
using UnityEngine;
using UnityEngine.UI;
using ALLETOR;

public class DebugIngameGui : MonoBehaviour
{
	public Text invincibleButtonText;
	public Text stageInfoText;

	NativeSourceManager player;

	int oldBeat = 0;

	// Use this for initialization
	void Start()
	{
		gameObject.SetActive(DebugMode.IsDebug);
		invincibleButtonText.text = "Invincible off";
	}

	// Update is called once per frame
	void Update()
	{
		if(GameController.Instance != null && GameController.Instance.IsDailyChallenge && GameController.Instance.ballController != null && GameController.Instance.ballController.ball != null) {
			int index = GameController.Instance.ballController.ball.GetPosition().index;
			// The loop has no break, so when sections overlap, the last one containing the ball's
			// index sets the label.
			foreach (DailyChallengeBuilder.GeneratedSection section in DailyChallengeBuilder.Instance.generatedSections) {
				if(section.fromIndex <= index && index < section.toIndex) {
					stageInfoText.text = section.name;
				}
			}
		}
		if(GameController.Instance != null && GameController.Instance.IsNormalStage && stageInfoText != null) {
			// Pack and level numbers are zero-based, so pack 0, level 2 shows as "1-3".
			stageInfoText.text = (GameController.Instance.stageData.levelPackNumber + 1) + "-" + (GameController.Instance.stageData.levelNumber + 1);
		}
	}

	public void OnChangeInputField()
	{
	}

	public void ButtonInvinciblePressed()
	{
		GameController.Instance.ballController.DebugInvincible = !GameController.Instance.ballController.DebugInvincible;
		if (GameController.Instance.ballController.DebugInvincible)
		{
			invincibleButtonText.text = "Invincible on";
		}
		else
		{
			invincibleButtonText.text = "Invincible off";
		}
	}

	public void ButtonCompletePressed()
	{
		GameController.Instance.FinishGame();
	}

	public void ButtonCompleteWithPointsPressed(int points)
	{
		// Appends points entries to pointsCollected before FinishGame, so the list has grown by
		// that count when the game ends.
		for(int i = 0; i < points; i++)
		{
			GameController.Instance.PlayStats.pointsCollected.AddLast(new Position(0, 0));
		}
		GameController.Instance.FinishGame();
	}

	public void ButtonAddCoinsPressed()
	{
		SaveManager.Instance.AddCoinsOutsideOfStage(100);
	}
}
