/*
 * Wraps an Animator so its states and triggers are named by enum values, whose member names are
 * passed as strings to Play and SetTrigger and so must match the animator's state and trigger
 * names exactly.
 */
using UnityEngine;

public class CharacterSelectMachine : MonoBehaviour
{
	public enum MachineAnimationTrigger
	{
		comein_full,
		comein_empty,
		skip,
		csopp
	}

	public enum MachineAnimationState
	{
		kinnt,
		bejovetel,
		fortyogas,
		lecsoppen,
		ures,
		bejovetel_ures,
		felszippant,
		fortyogas_finish,
		kimenetel
	}

	public Animator animator;
	public float dropStartAnimationTime;
	public float dropEndAnimationTime;

	// Use this for initialization
	private void Awake () {
		SetTrigger (MachineAnimationTrigger.csopp);
	}

	public void SetState(MachineAnimationState state)
	{
		// Play jumps straight to the named state, whereas SetTrigger leaves the choice to the
		// animator's transitions.
		animator.Play (state.ToString());
	}

	public void SetTrigger(MachineAnimationTrigger trigger)
	{
		animator.SetTrigger (trigger.ToString());
	}
}
