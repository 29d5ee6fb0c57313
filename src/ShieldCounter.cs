/*
 * Each time the game controller reports a shield use, spawns a randomly chosen shield-break prefab
 * under this transform. It becomes the first sibling, so it draws behind the others.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ShieldCounter : MonoBehaviour
{

	private ParticleSystem particle;
	private Animator animator;
	public List<ShieldBreak> shieldBreakPrefab = new List<ShieldBreak> ();

	void Awake()
	{
		GameController.Instance.onShieldUsed += OnShieldUsed;
	}

	void OnShieldUsed()
	{
		// Integer Random.Range excludes Count, so any index of the list can come out. RoundToInt
		// leaves the int unchanged.
		int random = Mathf.RoundToInt(Random.Range (0, shieldBreakPrefab.Count));
		ShieldBreak currentShield = Instantiate (shieldBreakPrefab [random]);
		currentShield.transform.SetParent (transform, false);
		currentShield.transform.SetAsFirstSibling ();
	}

	private void OnDestroy()
	{
		GameController.Instance.onShieldUsed -= OnShieldUsed;
	}
}
