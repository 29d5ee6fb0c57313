/*
 * Keeps its game object inactive on AndroidTV: Start deactivates it there, and OnEnable deactivates
 * it again.
 */
using UnityEngine;

public class HideIfAndroidTV : MonoBehaviour {

    // Use this for initialization
    void Start () 
    {
        if(PlatformChecker.PlatformType == PlatformTypes.AndroidTV)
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
