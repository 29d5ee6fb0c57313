/*
 * Each frame during an initialized daily challenge, shows the position and name of the generated
 * section holding the ball's index, such as "2: " followed by that section's name.
 */
using UnityEngine;
using UnityEngine.UI;


public class DebugSectionText : MonoBehaviour {
	public Text text;

	// Update is called once per frame
	void Update () {
		if(GameController.Instance != null && GameController.Instance.state != GameState.Uninitialized && GameController.Instance.IsDailyChallenge)
		{
			int index = GameController.Instance.ballController.ball.GetPosition().index;
			for (int i = 0; i < DailyChallengeBuilder.Instance.generatedSections.Count; i++)
			{
				DailyChallengeBuilder.GeneratedSection section = DailyChallengeBuilder.Instance.generatedSections[i];
				// A section spans fromIndex inclusive to toIndex exclusive, and the first match
				// wins.
				if(section.fromIndex <= index && index < section.toIndex) {
					text.text = i + ": " + section.name;
					break;
				}
			}
		}
	}
}
