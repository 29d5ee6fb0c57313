/*
 * The splash left where the ball dies. It grows its two blots over animationTime seconds, then
 * raises endAnimationEvent with the main blot.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SplashController : MonoBehaviour
{
	public Image main;
	public Image small;
	public float animationTime = 0.3f;

	public Action<Image> endAnimationEvent = (Image image) => { };

	void Start()
	{
		StartCoroutine(Animate());
	}

	private IEnumerator Animate()
	{
		float startTime = Time.time;
		while (Time.time < startTime + animationTime)
		{
			var scale = Vector3.one * Mathf.InverseLerp(startTime, startTime + animationTime, Time.time);
			main.transform.localScale = scale;
			small.transform.localScale = scale;
			yield return null;
		}
		main.transform.localScale = Vector3.one;
		small.transform.localScale = Vector3.one;
		endAnimationEvent(main);
	}
}
