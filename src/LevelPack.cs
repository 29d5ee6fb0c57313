/*
 * Holds a level pack's name and the resource names of its levels, both set in the inspector.
 */
using UnityEngine;

public class LevelPack : MonoBehaviour
{
    public string packName;
    public string[] levelResources;
}
