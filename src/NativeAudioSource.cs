using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the playing music and sound sources: the game volumes, the global mute used while an
/// advert shows, and the loaded-clip bookkeeping. On Android (Google and TV) a native source plays
/// through the AndroidNativeAudio plugin, elsewhere through its own AudioSource.
/// </summary>
public abstract class NativeAudioSource
{
	public static Action onEndFadeIn = () => {};

	protected static bool allMuted;
	private static Dictionary<NativeAudioType, HashSet<string>> loadedIds = new Dictionary<NativeAudioType, HashSet<string>>();

	public AudioSource audioSource;
	protected MonoBehaviour script;
	protected NativeAudioType nativeAudioType;
	protected float volume = 1f;
	protected bool directMute;

	public static float GetGameMusicVolume()
	{
		return SaveManager.Instance.MasterVolume * SaveManager.Instance.MusicVolume;
	}

	public static float GetGameSoundVolume()
	{
		return SaveManager.Instance.MasterVolume * SaveManager.Instance.SoundVolume;
	}

	/// <summary>
	/// Mutes everything at once (adverts); sources started meanwhile start silent.
	/// </summary>
	public static void DirectMute(bool mute)
	{
		allMuted = mute;
	}

	protected static bool NativePlatform()
	{
		return PlatformChecker.PlatformType == PlatformTypes.AndroidGoogle || PlatformChecker.PlatformType == PlatformTypes.AndroidTV;
	}

	protected static HashSet<string> LoadedIds(NativeAudioType audioType)
	{
		HashSet<string> ids;
		if (!loadedIds.TryGetValue(audioType, out ids))
		{
			ids = loadedIds[audioType] = new HashSet<string>();
		}
		return ids;
	}

	protected void CreateSource(AudioSource prefab, MonoBehaviour script, Transform parent)
	{
		this.script = script;
		audioSource = UnityEngine.Object.Instantiate<AudioSource>(prefab);
		audioSource.transform.parent = parent;
	}

	public abstract bool IsPlaying();

	public abstract void SetVolume(float volume);

	/// <summary>
	/// True while the source is kept silent on purpose: volume changes leave it alone.
	/// </summary>
	public bool IsDirectMute()
	{
		return directMute;
	}
}
