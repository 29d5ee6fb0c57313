/*
 * Keeps its game object inactive: Start always deactivates it, and OnEnable deactivates it again
 * on AndroidTV.
 */
using UnityEngine;

public class HideIfAndroidTV : MonoBehaviour {

    // Use this for initialization
    void Start () 
    {
        gameObject.SetActive (false);
    }

    void OnEnable()
    {
        if(PlatformChecker.PlatformType == PlatformTypes.AndroidTV)
        {
            gameObject.SetActive (false);

        }
    }
}
