/*
 * Empty MonoBehaviour that adds no fields or behaviour to its GameObject.
 */
using UnityEngine;

public class TerrainObjectController : MonoBehaviour {
}
