/*
 * Sets the attached Animator's "Open" bool to scale the object up or down, fetching the Animator
 * again if the cached one is null.
 */
using UnityEngine;

public class BigPercent : MonoBehaviour
{
	[SerializeField,HideInInspector]
	Animator animator;

	void OnEnable()
	{
		animator = GetComponent<Animator>();
	}

	public void ScaleDown()
	{
		if(animator == null)
			animator = GetComponent<Animator>();
		
		animator.SetBool("Open", false);
	}

	public void ScaleUp()
	{
		if(animator == null)
			animator = GetComponent<Animator>();
		
		animator.SetBool("Open", true);
	}

}
