/*
 * Holds an animator and drop time; SkipIntroAnim fires the animator's skip trigger.
 */
using UnityEngine;

public class StartMachine : MonoBehaviour {

	public Animator animator;
	public float dropAnimationTime;

	public void ComeInFull()
	{
	}

	public void ComeInEmpty()
	{
	}

	public void SkipIntroAnim()
	{

		animator.SetTrigger ("skip");
	}
}
