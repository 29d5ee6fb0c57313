/*
 * Fortyog raises static onFortyogas; its empty default allows invoking without subscribers.
 */
using UnityEngine;
using System;

public class StartMachineAnimationController : MonoBehaviour {

	public static Action onFortyogas = () => {
	};

	public void Fortyog () {
		onFortyogas ();
	}
		
}
