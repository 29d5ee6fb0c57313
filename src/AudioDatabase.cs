/*
 * Holds inspector-filled tables of music, sound and voice entries, each tying an enum type to a
 * file extension and an AudioSource prefab, and looks entries up by type. The single scene object
 * is reachable through the static Instance property, which Awake sets and which otherwise falls
 * back to a scene search on first access.
 */
using UnityEngine;
using System.Collections.Generic;


public class AudioDatabase : MonoBehaviour 
{

	[System.Serializable]
	public class SingSection
	{
		public float start;
		public float end;
	}

	[System.Serializable]
	public class MusicEntry
	{
		public MusicType type;
		public Audio.Extension extension;

		public Audio.Extension androidMusicCutsExtension;
		public string androidMusicCutsPrefix;
		public int androidMusicCutsNumber;
		public AudioSource sourcePrefab;
		public List<SingSection> singSections;
	}

	[System.Serializable]
	public class SoundEntry
	{
		public SoundType type;
		public Audio.Extension extension;
		public AudioSource sourcePrefab;
	}

	[System.Serializable]
	public class VoiceEntry
	{
		public VoiceType type;
		public VoiceName name;
		public SoundType eqvivalentSoundType;
		public Audio.Extension extension;
		public AudioSource sourcePrefab;

		/// <summary>
		/// The Range attributes limit the inspector sliders to 0–5 for clipSize and 0.5–3 for the
		/// pitches; they do not constrain values set from code.
		/// </summary>
		[Range(0, 5)]
		public float clipSize = 0;
		[Range(0.5f, 3)]
		public float minPitch = 0;
		[Range(0.5f, 3)]
		public float maxPitch = 0;
	}

	public static string musicDirectory = "Music";
	public static string soundDirectory = "Sound";
	public static string voiceDirectory = "Voice";

	public MusicEntry[] musicEntrties;
	public SoundEntry[] soundEntrties;
	public VoiceEntry[] voiceEntrties;

	private static AudioDatabase instance;

	/// <summary>
	/// ReferenceEquals bypasses Unity's overloaded null check, so a destroyed instance is kept
	/// rather than searched for again; FindObjectOfType yields null when no AudioDatabase is in the
	/// scene.
	/// </summary>
	public static AudioDatabase Instance
	{
		get
		{
			if(object.ReferenceEquals(instance, null))
			{
				instance = FindObjectOfType(typeof(AudioDatabase)) as AudioDatabase;
			}
			
			return instance;
		}
	}

	/// <summary>
	/// Assigns unconditionally, so with two AudioDatabase objects the last one to wake becomes
	/// Instance.
	/// </summary>
	void Awake()
	{
		instance = this;
		
	}
	
	/// <summary>
	/// Linear scan that returns the first matching entry, so a later duplicate type is never
	/// reached; a missing music type returns null without logging, unlike the sound and voice
	/// lookups.
	/// </summary>
	public MusicEntry GetAudioData(MusicType type)
	{
		foreach(MusicEntry entry in musicEntrties)
		{
			if(entry.type == type)
			{
				return entry;
			}
		}
		
		return null;
	}

	public SoundEntry GetAudioData(SoundType type)
	{
		foreach(SoundEntry entry in soundEntrties)
		{
			if(entry.type == type)
			{
				return entry;
			}
		}

		// Logs an error naming the missing type, then returns null, which callers must handle.
		Logger.LogError("Hiányzó adat (type:"+type+")");
		
		return null;
	}

	public VoiceEntry GetAudioData(VoiceType type)
	{
		foreach(VoiceEntry entry in voiceEntrties)
		{
			if(entry.type == type)
			{
				return entry;
			}
		}
		
		Logger.LogError("Hiányzó adat (type:"+type+")");
		
		return null;
	}
}
