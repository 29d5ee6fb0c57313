// The daily challenge's parts that the scenes hold beside the main menu's daily button: the debug
// daily setup inside the options' debug options (shown in debug mode), and in the game scene the
// difficulty select the not-enough-coins popup opens.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	static class DailyParts
	{
		public static void Menu(PanelManager gui)
		{
			DebugOptionsGui debug = gui.canvas.GetComponentsInChildren<DebugOptionsGui>(true).First();
			DailyChallengeSetupGui setup = Ui.Add<DailyChallengeSetupGui>(debug.gameObject, "DailySetup");
			GameObject go = setup.gameObject;
			setup.seedInputField = Ui.Add<InputField>(go, "Seed");
			setup.tilesInputField = Ui.Add<InputField>(go, "Tiles");
			setup.coinsInputField = Ui.Add<InputField>(go, "DailyCoins");
			setup.easySlider = Weight(go, "EasyWeight", setup);
			setup.mediumSlider = Weight(go, "MediumWeight", setup);
			setup.hardSlider = Weight(go, "HardWeight", setup);
			setup.easyText = Ui.Label(go, "Easy");
			setup.mediumText = Ui.Label(go, "Medium");
			setup.hardText = Ui.Label(go, "Hard");
			Ui.Button(go, "DailyGo", setup.ButtonGo);
		}

		static Slider Weight(GameObject parent, string name, DailyChallengeSetupGui setup)
		{
			Slider slider = Ui.Add<Slider>(parent, name);
			slider.onValueChanged.AddListener(value => setup.SliderValueChanged());
			return slider;
		}

		public static void Game(PanelManager gui, NotEnoughCoinsPopup notEnoughCoins)
		{
			DifficutlySelectGui difficulty = notEnoughCoins.difficultySelectGui = MenuScene.Difficulty(gui.canvas.gameObject);
			MenuScene.Register(gui, difficulty);
		}
	}
}
