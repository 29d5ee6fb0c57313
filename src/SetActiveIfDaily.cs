/*
 * Once the game controller finishes initialising, sets this GameObject to active in
 * daily-challenge mode and to the inverse of active otherwise.
 */
using UnityEngine;

public class SetActiveIfDaily : MonoBehaviour
{

	[SerializeField] private bool active;

	void OnEnable()
	{
		GameController.Instance.onInitialized += OnInit;
	}

	void OnDisable()
	{
		GameController.Instance.onInitialized -= OnInit;
	}

	private void OnInit()
	{
		if (GameController.Instance.IsDailyChallenge)
		{
			gameObject.SetActive(active);
		} else
		{
			gameObject.SetActive(!active);
		}
	}

}
