/*
 * On Awake, instantiates the prefab as a child of this object, gives it the configured local
 * position and scale, and copies this object's layer onto it.
 */
using UnityEngine;

public class ObjectSpawner : MonoBehaviour {

    public GameObject prefabToInstantiate;
    public Vector3 localPosition;
    public Vector3 localScale;

    void Awake()
    {
        GameObject obj = GameObject.Instantiate(prefabToInstantiate);
        obj.transform.SetParent(transform);
        obj.transform.localPosition = localPosition;
        obj.transform.localScale = localScale;
        obj.layer = gameObject.layer;
    }
}
