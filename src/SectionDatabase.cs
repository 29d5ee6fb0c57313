/*
 * Scene singleton holding saved-section names per difficulty; the daily builder picks from these
 * arrays and loads each name with LevelData.CreateFromSave.
 */
using UnityEngine;


public class SectionDatabase : MonoBehaviour
{
	public string[] easySections;
	public string[] mediumSections;
	public string[] hardSections;
	
	static SectionDatabase instance;
	public static SectionDatabase Instance
	{
		get 
		{
			if (ReferenceEquals (instance, null))
			{
				instance = FindObjectOfType<SectionDatabase>();
			}

			return instance;
		}
	}
	
	void Awake ()
	{
		instance = this;
	}
}
