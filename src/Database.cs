/*
 * Scene-wide catalogue of tile, pickup and character prefabs, colours and tutorial animations, all
 * edited as inspector arrays. Awake copies each array into a dictionary keyed by type or id, and
 * the Get methods read those dictionaries, so lookups give real results only after Awake has run.
 * Every prefab lookup falls back to the first array entry when a key is missing, and colours fall
 * back to magenta. GetAllCharacters filters the character list by the current platform's ban list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Database : MonoBehaviour
{
	[Serializable]
	public class ColorEntry
	{
		public ColorType type;
		public Color color;
	}

	[Serializable]
	public class TutorialAnimEntry
	{
		public Int32 section;
		public GameObject anim;
	}

	[Serializable]
	public struct TileEntry
	{
		public String name;
		public TileType type;
		public Tile prefab;	
	}

	[Serializable]
	public struct CharacterEntry
	{
		public CharacterId id;
		public CharacterConfig character;
	}

	[Serializable]
	public struct PickupEntry
	{
		public PickupType type;
		public Pickup prefab;	
	}

	private Dictionary<TileType, Tile> tilePrefabs = new Dictionary<TileType, Tile>();

    public TileEntry[] tilePrefabEntries;
	public Ball ballPrefab;

    public int howManyDeathForInterstitial = 3;

	public CharacterEntry[] characterEntries;
	private Dictionary<CharacterId, CharacterConfig> characterConfigs = new Dictionary<CharacterId, CharacterConfig>();

    public CharacterId[] iosBannedCharacters;
	public CharacterId[] androidBannedCharacters;

    public PickupEntry[] pickupPrefabEntries;
	private Dictionary<PickupType, Pickup> pickupPrefabs = new Dictionary<PickupType, Pickup> ();

	public ColorEntry[] colorEntries;
	Dictionary<ColorType, Color> colors = new Dictionary<ColorType, Color> ();
	
	public LevelPack[] levelPacks;
	
	public Transform springDotPrefab;
	
	public TutorialAnimEntry[] tutorialAnimEntries;
	private Dictionary<Int32, GameObject> tutorialAnims = new Dictionary<Int32, GameObject>();
	
	public Checkpoint checkpointPrefab;
	
	static Database instance;

	public CharacterEntry[] GetAllCharacters()
	{
		List<CharacterId> blockedCharacters = new List<CharacterId>();

        // iOS uses its own ban list, TV and Android share androidBannedCharacters, and any other
        // platform bans nothing.
        if (PlatformChecker.PlatformType == PlatformTypes.IOS)
		    blockedCharacters = new List<CharacterId>(iosBannedCharacters);

		if (PlatformChecker.PlatformType == PlatformTypes.TV || PlatformChecker.PlatformType == PlatformTypes.Android)
			blockedCharacters = new List<CharacterId>(androidBannedCharacters);

		// The array is sized by subtracting the ban count, so each banned id must appear exactly
		// once in characterEntries for it to be filled exactly. With 10 entries and 2 banned, it
		// has 8 slots.
		CharacterEntry[] allCharactersData = new CharacterEntry[characterEntries.Length - blockedCharacters.Count];

		// Write cursor into the result; it advances only for kept entries, so inspector order is
		// preserved.
		int offsetIndex = 0;
		for (int i = 0; i < characterEntries.Length; ++i)
		{
			if (!blockedCharacters.Contains(characterEntries[i].id))
			{
				allCharactersData[offsetIndex++] = characterEntries[i];
			}
		}

		return allCharactersData;
	}
	
	public static Database Instance
	{
		get 
		{
			if (ReferenceEquals (instance, null))
			{
				instance = FindObjectOfType<Database>();
			}

			return instance;
		}
	}
	
	public Tile GetTilePrefab (TileType type)
	{
		Tile result = null;
		
		tilePrefabs.TryGetValue (type, out result);
		// Unknown types and types mapped to a missing prefab both get the first entry's prefab, so
		// tilePrefabEntries must not be empty.
		if (result == null)
		{
			result = tilePrefabEntries[0].prefab;
		}
		
		return result;
	}
	
	
	/// <summary>
	/// Overload for callers holding an int id. The cast does not check that the value is a defined
	/// CharacterId, and undefined ids fall through to the first entry.
	/// </summary>
	public CharacterConfig GetBallPrefab (int id)
	{
		return GetBallPrefab ((CharacterId)id);
	}
	
	public CharacterConfig GetBallPrefab (CharacterId id)
	{
		CharacterConfig result = null;
		
		characterConfigs.TryGetValue (id, out result);
		if (result == null)
		{
			result = characterEntries[0].character;
		}

		return result;
	}

	public Pickup GetPickupPrefab(PickupType type)
	{
		Pickup result = null;
		pickupPrefabs.TryGetValue(type, out result);
		if (result == null)
		{
			result = pickupPrefabEntries[0].prefab;
		}

		return result;
	}
	
	public Color GetColor (ColorType type)
	{
		// Magenta marks a ColorType missing from colorEntries. TryGetValue resets result to
		// default on a miss, which is why it is assigned again.
		Color result = Color.magenta;
		
		if (!colors.TryGetValue (type, out result))
			result = Color.magenta;
		
		return result;
	}
	
	public GameObject GetTutorialAnim (Int32 id)
	{
		GameObject result = null;
		
		tutorialAnims.TryGetValue (id, out result);
		
		if (result == null)
		{
			result = tutorialAnimEntries[0].anim;
		}
		
		return result;
	}
	
	void Awake ()
	{
		instance = this;
		
		PopulateDictionaries ();
	}
	
	void PopulateDictionaries ()
	{
		for (int i = 0; i < tilePrefabEntries.Length; ++i)
		{
			// Duplicate keys are skipped, so the first entry for a type wins; the same rule holds
			// for every loop below.
			if (!tilePrefabs.ContainsKey (tilePrefabEntries[i].type))
			{
				tilePrefabs.Add (tilePrefabEntries[i].type, tilePrefabEntries[i].prefab);
			}
		}
		
		for (int i = 0; i < characterEntries.Length; ++i)
		{
			if (!characterConfigs.ContainsKey (characterEntries[i].id))
			{
				characterConfigs.Add (characterEntries[i].id, characterEntries[i].character);
			}
		}

		for (int i = 0; i < pickupPrefabEntries.Length; i++)
		{
			if (!pickupPrefabs.ContainsKey(pickupPrefabEntries[i].type))
			{
				pickupPrefabs.Add(pickupPrefabEntries[i].type, pickupPrefabEntries[i].prefab);
			}
		}

		for (int i = 0; i < colorEntries.Length; ++i)
		{
			if (!colors.ContainsKey (colorEntries[i].type))
			{
				colors.Add (colorEntries[i].type, colorEntries[i].color);
			}
		}
		
		for (int i = 0; i < tutorialAnimEntries.Length; ++i)
		{
			if (!tutorialAnims.ContainsKey (tutorialAnimEntries[i].section))
			{
				tutorialAnims.Add (tutorialAnimEntries[i].section, tutorialAnimEntries[i].anim);
			}
		}
	}
}
