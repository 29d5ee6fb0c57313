/*
 * Spawns a background particle object as a child of this object in Start, and only when the
 * current quality setting enables background particles.
 */
using UnityEngine;

public class BackgroundParticleSpawner : MonoBehaviour
{
    public GameObject prefabToInstantiate;
    public Vector3 localPosition;
    public Vector3 localScale;

    private void Start()
    {
        if (QualityManager.Instance.GetQuality().showBackgroundParticles)
        {
            GameObject particleGO = Instantiate(prefabToInstantiate);
            particleGO.transform.SetParent(transform);
            particleGO.transform.localPosition = localPosition;
            particleGO.transform.localScale = localScale;
            // Gives the spawned object this object's layer, so it is on the same layer as its
            // parent.
            particleGO.layer = gameObject.layer;
        }
    }
}
