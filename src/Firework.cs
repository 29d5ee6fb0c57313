/*
 * Animates a firework that jumps to random spots and repeatedly plays its particle burst. OnEnable
 * caches the particle duration and starts the loop, which fires the static onExplode hook on each
 * burst. The loop waits for each burst to finish, then pauses and rewinds it. After Stop is
 * called, it ends after the current burst and destroys the object. Disabling the object stops the
 * loop before that Destroy is reached.
 */
using UnityEngine;
using System.Collections;
using System;


public class Firework : MonoBehaviour {

	public static Action onExplode = empty;

	[SerializeField]
	ParticleSystem particle;
	[SerializeField,HideInInspector]
	float duration;
	bool stop;

	static void empty()
	{

	}

	public void Stop()
	{
		stop = true;
	}

	void OnDisable()
	{
		StopAllCoroutines();
	}

	void OnEnable()
	{
		duration = particle.duration;
		StartCoroutine(DoFireworkStuff());
		particle.Stop();
	}

	IEnumerator DoFireworkStuff()
	{
		yield return new WaitForSeconds(UnityEngine.Random.Range(0,duration));
		particle.Stop();

		while(enabled)
		{
			// insideUnitSphere gives x and y in [-1, 1], so on a 1920x1080 screen an x of 0.5
			// becomes 960.
			var position = (Vector2)UnityEngine.Random.insideUnitSphere;
			position.x *= Screen.width;
			position.y *= Screen.height;

			transform.position = position;
			yield return null;
			particle.Play();
			if(onExplode != null)
				onExplode();
			yield return new WaitForSeconds(duration);
			particle.Pause();
			particle.time = 0;

			if(stop)
				break;
			yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f,0.5f));


		}
	
		

		Destroy(gameObject);
		
	
	}
	
}
