/*
 * Shows a character's faces on the Image of its object. Initialize loads the faces from Resources as
 * "<name>_idle", "<name>_blink", "<name>_sing", "<name>_ouch" and "<name>_dead". The resting face is
 * idle, sing while singing, or dead after Kill; Blink and Ouch show their face for a moment and go back
 * to it. Clear hides the character until the next Initialize.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BallSpriteAnimation : MonoBehaviour
{
	public float blinkTime = 0.15f;
	public float ouchTime = 0.2f;

	private Sprite idle;
	private Sprite blink;
	private Sprite sing;
	private Sprite ouch;
	private Sprite dead;

	private bool singing;
	private bool killed;
	private bool flashing;

	private Sprite RestingFace
	{
		get { return killed ? dead : (singing ? sing : idle); }
	}

	public void Initialize(string spriteResourceName)
	{
		idle = Resources.Load<Sprite>(spriteResourceName + "_idle");
		blink = Resources.Load<Sprite>(spriteResourceName + "_blink");
		sing = Resources.Load<Sprite>(spriteResourceName + "_sing");
		ouch = Resources.Load<Sprite>(spriteResourceName + "_ouch");
		dead = Resources.Load<Sprite>(spriteResourceName + "_dead");

		StopAllCoroutines();
		singing = killed = flashing = false;
		GetComponent<Image>().enabled = true;
		Show(idle);
	}

	public void Blink()
	{
		Flash(blink, blinkTime);
	}

	public void Ouch()
	{
		Flash(ouch, ouchTime);
	}

	public void Sing()
	{
		singing = true;
		ShowRestingFace();
	}

	public void ShutUp()
	{
		singing = false;
		ShowRestingFace();
	}

	public void Kill()
	{
		StopAllCoroutines();
		killed = true;
		flashing = false;
		Show(dead);
	}

	public void Clear()
	{
		StopAllCoroutines();
		flashing = false;
		Show(null);
		GetComponent<Image>().enabled = false;
	}

	private void Flash(Sprite face, float time)
	{
		StopAllCoroutines();
		StartCoroutine(FlashCoroutine(face, time));
	}

	private IEnumerator FlashCoroutine(Sprite face, float time)
	{
		flashing = true;
		Show(face);
		yield return new WaitForSeconds(time);
		flashing = false;
		Show(RestingFace);
	}

	private void ShowRestingFace()
	{
		if (!flashing)
		{
			Show(RestingFace);
		}
	}

	private void Show(Sprite sprite)
	{
		GetComponent<Image>().sprite = sprite;
	}
}
