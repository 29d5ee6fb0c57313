/*
 * Declares a MonoBehaviour component that has no members.
 */
using UnityEngine;

public class UnityMenuCommands : MonoBehaviour {
}
