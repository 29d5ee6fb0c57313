// The game scene's debug parts as the scene file would place them: the debug buttons over the game
// GUI (shown only in debug mode) with the daily section label, and the checkpoint button's
// sub-button controller on the results.
using UnityEngine;

namespace Host
{
	static class BetweenRuns
	{
		public static void Place(GameObject guiCanvas, ResultsGui results)
		{
			DebugIngameGui debug = Ui.Add<DebugIngameGui>(guiCanvas, "DebugIngame");
			GameObject go = debug.gameObject;
			debug.invincibleButtonText = Ui.Label(Ui.Button(go, "Invincible", debug.ButtonInvinciblePressed).gameObject, "Text");
			Ui.Button(go, "Complete", debug.ButtonCompletePressed);
			Ui.Button(go, "CompleteWithPoints", () => debug.ButtonCompleteWithPointsPressed(ConfigDatabase.Instance.pointsConfig.hardPoints));
			Ui.Button(go, "AddCoins", debug.ButtonAddCoinsPressed);
			debug.stageInfoText = Ui.Label(go, "DebugStage");
			Ui.Add<DebugSectionText>(go, "DebugSection").text = Ui.Label(go, "DebugSectionText");

			results.checkpointButtonReferences[0].gameObject.AddComponent<ResultsCheckpointSubButtonsController>();
		}
	}
}
