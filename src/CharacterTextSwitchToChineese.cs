/*
 * Swaps the character name label for a sprite when the ball prefab config for an id supplies a
 * nameReplacement, otherwise shows the text; CharacterSelectGui calls UpdateName on every scroll.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class CharacterTextSwitchToChineese : MonoBehaviour
{
	[SerializeField]
	[HideInInspector] // Fixes editor bug that resets reference on recompile
	private Text text;
	public Image china;

	private void Awake()
	{
		text = GetComponent<Text>();
	}

	public void UpdateName(CharacterId id)
	{

		var conf = Database.Instance.GetBallPrefab(id);

        // Exactly one of the text and the image is enabled after each call.
        if (conf.nameReplacement != null)
        {
            text.enabled = false;
			china.enabled = true;
            china.sprite = conf.nameReplacement;
        }
        else
        {
			text.enabled = true;
			china.enabled = false;
		}
	}
}
