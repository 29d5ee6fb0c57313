/*
 * Holds a tutorial section's number, level resource name and bpm value.
 */
using UnityEngine;

public class TutorialData
{

	public int sectionNumber;
	public string levelResource;
	public float bpm;
}
