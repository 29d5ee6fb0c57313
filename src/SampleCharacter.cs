/*
 * One character in the character select carousel: its animated ball, a cap coloured by whether
 * the character is owned and used, a transparency for characters not owned yet and a highlight
 * while it is the selected one. Its begin animation brings the ball in and reports the created
 * character; its end animation takes the ball away.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SampleCharacter : MonoBehaviour, ISelectHandler
{
	public CharacterId id;
	public BallSpriteAnimation ballSprite;
	public Animator ballAnimator;
	public Image cap;
	public CanvasGroup canvasGroup;
	public GameObject selectedEffect;

	public Color ownedCapColor = Color.white;
	public Color usedCapColor = Color.green;
	public Color lockedCapColor = Color.gray;

	public Action<CharacterId> onSelected = (CharacterId a) => { };
	public Action<CharacterId> onCreatedCharacter = (CharacterId a) => { };

	public void SetBallSprite(string spriteResourceName, CharacterId id)
	{
		this.id = id;
		ballSprite.Initialize(spriteResourceName);
	}

	public void SetCapColor(bool owned, bool used)
	{
		cap.color = used ? usedCapColor : (owned ? ownedCapColor : lockedCapColor);
	}

	public void SetAlpha(float alpha)
	{
		canvasGroup.alpha = alpha;
	}

	public void Selected(bool selected)
	{
		selectedEffect.SetActive(selected);
	}

	public void Initialize()
	{
		StopAllCoroutines();
		ballAnimator.Play("Hidden");
	}

	public void StartBeginAnimation(float delay)
	{
		StartCoroutine(BeginAnimation(delay));
	}

	private IEnumerator BeginAnimation(float delay)
	{
		yield return new WaitForSeconds(delay);
		ballAnimator.Play("ScaleUp");
		onCreatedCharacter(id);
	}

	public void StartEndAnimation(bool quick)
	{
		StopAllCoroutines();
		ballAnimator.Play(quick ? "Hidden" : "ScaleDown");
	}

	public void OnSelect(BaseEventData eventData)
	{
		onSelected(id);
	}
}
