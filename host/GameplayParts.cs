// The game scene's gameplay decorations as the scene file would place them: the shield counter
// with its breaking-shield effect, the daily percent, particles and a daily-only backdrop behind
// the level, the red circle where the ball dies, and on the results the stars earned and the best
// percent as labels the host shows. The game camera sees the screen's height in world units, the
// tiles' scale, so it culls only what is off screen.
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	static class GameplayParts
	{
		public static void Place(GameController game, IngameGui ingame, ResultsGui results)
		{
			GameObject world = game.transform.parent.gameObject;
			game.cameraController.gameCamera.orthographicSize = Screen.height / 2f;
			game.levelController.levelPrefab.gameObject.AddComponent<TerrainObjectController>();
			ShieldCounter counter = ingame.shield.transform.parent.gameObject.AddComponent<ShieldCounter>();
			counter.shieldBreakPrefab.Add(ShieldBreakPrefab());

			BackgroundPercent percent = Ui.Add<BackgroundPercent>(world, "BackgroundPercent");
			percent.text = Ui.Label(percent.gameObject, "DailyPercent");
			BackgroundParticleSpawner particles = Ui.Add<BackgroundParticleSpawner>(world, "BackgroundParticles");
			particles.prefabToInstantiate = Prefabs.Make<ParticleSystem>("BackgroundParticle").gameObject;
			particles.localScale = Vector3.one;
			SetActiveIfDaily daily = Ui.Add<SetActiveIfDaily>(world, "DailyBackdrop");
			typeof(SetActiveIfDaily).GetField("active", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(daily, true);

			RedCircle circle = Ui.Add<RedCircle>(world, "RedCircle");
			circle.backgroundCamera = new GameObject("BackgroundCamera").AddComponent<Camera>();
			circle.redCircle = Ui.Add<Animation>(circle.gameObject, "Circle");
			circle.redCircle.gameObject.AddComponent<Image>();

			for (int i = 0; i < results.progressBar.starFullImages.Length; i++)
			{
				Image full = results.progressBar.starFullImages[i];
				full.transform.SetParent(results.progressBar.transform, false);
				Ui.Label(full.gameObject, "Star" + (i + 1), "*");
			}
			results.bestPercentProgress = Ui.Add<DailyProgressPercent>(results.gameObject, "BestPercent");
			results.bestPercentProgress.percentageText = Ui.Label(results.bestPercentProgress.gameObject, "Best");
		}

		// Five shield pieces that fly apart and fade.
		static ShieldBreak ShieldBreakPrefab()
		{
			ShieldBreak shieldBreak = Prefabs.Make<ShieldBreak>("ShieldBreak");
			shieldBreak.gameObject.AddComponent<RectTransform>();
			shieldBreak.shieldParts = new Image[5];
			for (int i = 0; i < 5; i++)
			{
				shieldBreak.shieldParts[i] = Ui.Add<Image>(shieldBreak.gameObject, "Piece" + (i + 1));
				shieldBreak.shieldParts[i].gameObject.AddComponent<Rigidbody2D>();
			}
			shieldBreak.multiplier = 100;
			shieldBreak.c = Color.white;
			shieldBreak.isRotating = true;
			return shieldBreak;
		}
	}
}
