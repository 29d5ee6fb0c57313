// The game scene's parts between runs as the scene file would place them: the debug buttons over
// the game GUI (shown only in debug mode) with the daily section label, the checkpoint button's
// sub-button controller, and the vending machine the results open.
using UnityEngine;

namespace Host
{
	static class BetweenRuns
	{
		public static void Place(GameObject guiCanvas, ResultsGui results, PanelManager guiLayer)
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

			results.slotmachineGui = MenuPanels.Slotmachine(guiCanvas, results.coinPopup.storeGui, results.coinPopup);
			MenuScene.Register(guiLayer, results.slotmachineGui);
		}
	}
}
