using UnityEngine;

/// <summary>
/// One character's settings, on its prefab in Database.characterEntries: the name its sprites are
/// loaded by, whether it can only be won by watching a video, whether it is a zodiac character (with
/// its own music and end sound), and an optional picture of its name for the China build.
/// </summary>
public class CharacterConfig : MonoBehaviour
{
	public string spriteResourceName;
	public bool onlyVideoAd;
	public bool zodiac;
	public Sprite nameReplacement;
}
