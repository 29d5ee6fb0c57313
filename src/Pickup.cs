/*
 * Shows a pickup until DoPickup hides its graphics and reveals its particle object; the Animator
 * runs only if the quality settings allow pickup animation.
 */
using UnityEngine;

public class Pickup : MonoBehaviour {

    public GameObject pickupGraphics;
    public GameObject pickupParticle;

    public PickupData data;

    public Animator animator;

    private void Awake() {
        pickupParticle.SetActive(false);
    }

	private void Start() {
		// Without a QualityManager the animator keeps its configured enabled state.
		if(animator != null && QualityManager.Instance != null)
			animator.enabled = QualityManager.Instance.GetQuality().animatePickups;
	}

    public void DoPickup() {
        pickupParticle.SetActive(true);
        pickupGraphics.SetActive(false);
    }
}
