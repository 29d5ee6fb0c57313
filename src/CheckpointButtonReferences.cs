/*
 * Holds inspector references to a checkpoint button's cost label and objects.
 */
using UnityEngine;
using UnityEngine.UI;

public class CheckpointButtonReferences : MonoBehaviour
{
	public Text checkpointCostText;
    public GameObject costObject;
    public GameObject freeObject;
}
