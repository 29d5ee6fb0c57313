/*
 * Plays a shield-shatter effect. When enabled, it pushes five image pieces apart through their
 * Rigidbody2D components and can optionally spin them. It then fades their shared colour to
 * transparent and destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class ShieldBreak : MonoBehaviour
{

	public Image[] shieldParts;
	public int multiplier;
	public Color c;
	public bool isRotating;

	private List<Rigidbody2D> rb2dList = new List<Rigidbody2D> ();

	void OnEnable()
	{
		foreach (Image img in shieldParts)
		{
			rb2dList.Add (img.GetComponent<Rigidbody2D>());
		}
		StartCoroutine (Breaking());
	}

	IEnumerator Breaking()
	{
		// Needs at least five entries in shieldParts. Each piece gets a fixed direction scaled by
		// multiplier and by 1 or 2, because integer Random.Range excludes its upper bound.
		rb2dList [0].AddForce (new Vector3 (-1, 1, 0) * multiplier * Random.Range(1, 3));
		rb2dList [1].AddForce (new Vector3 (1, 1, 0) * multiplier * Random.Range(1, 3));
		rb2dList [2].AddForce (new Vector3 (1, 0, 0) * multiplier * Random.Range(1, 3));
		rb2dList [3].AddForce (new Vector3 (1, -1, 0) * multiplier * Random.Range(1, 3));
		rb2dList [4].AddForce (new Vector3 (-1, -1, 0) * multiplier * Random.Range(1, 3));

		if (isRotating)
		{
			rb2dList [0].AddTorque(Random.Range(-200, 200));
			rb2dList [1].AddTorque(Random.Range(-200, 200));
			rb2dList [2].AddTorque(Random.Range(-200, 200));
			rb2dList [3].AddTorque(Random.Range(-200, 200));
			rb2dList [4].AddTorque(Random.Range(-200, 200));
		}

		// Alpha drops by 0.02 per step, so starting from 1 it goes negative after about 51 steps.
		// Each step waits at least 0.01 s, so the frame rate sets the real duration.
		while (c.a >= 0f)
		{
			c.a -= 0.02f;
			foreach (Image img in shieldParts)
			{
				img.color = c;
			}
			yield return new WaitForSeconds (0.01f);
		}
		Destroy (gameObject);
	}
}
