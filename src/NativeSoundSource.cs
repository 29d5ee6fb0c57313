/*
 * Each instance wraps one sound AudioSource. The parameterless Play, Pause, Resume, StopAudio,
 * Release and SetVolume use the sound type's name as the clip id and forward to protected
 * overloads that take any id. The plugin reports no state, so on the native path the source keeps
 * its own playing and paused flags and a real-time start stamp. GetPosition and IsPlaying estimate
 * progress from these. The statics load and unload ids per audio type through the plugin, or only
 * in the shared id set.
 */
using UnityEngine;

/// <summary>
/// One playing sound effect. A native sound plays its loaded clip ID through the Android plugin;
/// otherwise the AudioSource instantiated from the sound's prefab plays its clip.
/// </summary>
public class NativeSoundSource : NativeAudioSource
{
	/// <summary>
	/// The parameterless methods read type.Value, so they need a type; a source without one has to
	/// go through the id overloads.
	/// </summary>
	public SoundType? type;
	public bool nativeSound = true;

	private float pitch;
	private bool playing;
	private bool paused;
	private float startTime;
	private float pauseTime;

	public NativeSoundSource(AudioSource audioSourcePrefab, MonoBehaviour script, Transform parent, SoundType? type)
	{
		CreateSource(audioSourcePrefab, script, parent);
		this.type = type;
		nativeAudioType = NativeAudioType.Sound;
		pitch = audioSource.pitch;
		if (type.HasValue)
		{
			audioSource.gameObject.name = type.Value.ToString();
		}
	}

	#region Static
	public static void Initialize(int soundNumber, NativeAudioType audioType)
	{
		if (NativePlatform())
		{
			AndroidNativeAudioPlayer.Initialize(soundNumber, audioType);
		}
	}

	public static void Load(string id, string directory, NativeAudioType audioType)
	{
		if (NativePlatform())
		{
			AndroidNativeAudioPlayer.Load(id, directory, audioType);
		}
		else
		{
			LoadedIds(audioType).Add(id);
		}
	}

	public static void Load(string id, string path, string file, NativeAudioType audioType)
	{
		if (NativePlatform())
		{
			AndroidNativeAudioPlayer.Load(id, path, file, audioType);
		}
		else
		{
			LoadedIds(audioType).Add(id);
		}
	}

	public static bool IsLoaded(string id, NativeAudioType audioType)
	{
		return NativePlatform() ? AndroidNativeAudioPlayer.IsLoaded(id, audioType) : LoadedIds(audioType).Contains(id);
	}

	public static void Unload(string id, NativeAudioType audioType)
	{
		if (NativePlatform())
		{
			AndroidNativeAudioPlayer.Unload(id, audioType);
		}
		else
		{
			LoadedIds(audioType).Remove(id);
		}
	}

	public static void UnloadAll(NativeAudioType audioType)
	{
		if (NativePlatform())
		{
			AndroidNativeAudioPlayer.UnLoadAll(audioType);
		}
		else
		{
			LoadedIds(audioType).Clear();
		}
	}
	#endregion

	private bool IsNative()
	{
		return nativeSound && NativePlatform();
	}

	/// <summary>
	/// Sets the playback rate; 4 or more means "leave it as it is".
	/// </summary>
	public void SetPitch(float pitch)
	{
		if (pitch < 4f)
		{
			this.pitch = pitch;
			audioSource.pitch = pitch;
		}
	}

	/// <summary>
	/// Seconds of the clip played since the start.
	/// </summary>
	public float GetPosition()
	{
		if (IsNative())
		{
			// Real time since the start, with paused spans removed from startTime by Resume, is
			// scaled by pitch. For example, 2 s at pitch 1.5 is 3 s into the clip; while paused,
			// the clock stops at pauseTime.
			return ((paused ? pauseTime : Time.realtimeSinceStartup) - startTime) * pitch;
		}
		return audioSource.time;
	}

	public override bool IsPlaying()
	{
		if (IsNative())
		{
			// A native sound counts as ended once its estimated position reaches the prefab clip's
			// length. With no clip on the prefab, it runs until it is stopped.
			return playing && !paused && (audioSource.clip == null || GetPosition() < audioSource.clip.length);
		}
		return audioSource.isPlaying;
	}

	public virtual void Play()
	{
		Play(type.Value.ToString());
	}

	public virtual void Pause()
	{
		Pause(type.Value.ToString());
	}

	public virtual void Resume()
	{
		Resume(type.Value.ToString());
	}

	public virtual void StopAudio()
	{
		StopAudio(type.Value.ToString());
	}

	public virtual void Release()
	{
		Release(type.Value.ToString());
	}

	public override void SetVolume(float volume)
	{
		SetVolume(type.Value.ToString(), volume);
	}

	protected void Play(string id)
	{
		// The volume is recomputed from the settings on every play, so a settings change or the
		// advert mute applies to the next play.
		volume = allMuted ? 0f : GetGameSoundVolume();
		if (IsNative())
		{
			AndroidNativeAudioPlayer.Play(id, volume, 1, 0, pitch, nativeAudioType);
			playing = true;
			paused = false;
			startTime = Time.realtimeSinceStartup;
		}
		else
		{
			audioSource.volume = volume;
			audioSource.Play();
		}
	}

	protected void Pause(string id)
	{
		if (IsNative())
		{
			AndroidNativeAudioPlayer.Pause(id, nativeAudioType);
			paused = true;
			pauseTime = Time.realtimeSinceStartup;
		}
		else
		{
			audioSource.Pause();
		}
	}

	protected void Resume(string id)
	{
		if (IsNative())
		{
			AndroidNativeAudioPlayer.Resume(id, nativeAudioType);
			paused = false;
			// Shifting startTime by the paused span: paused at 5 s and resumed at 8 s, a start of
			// 2 s becomes 5 s, so GetPosition carries on from 3 s.
			startTime += Time.realtimeSinceStartup - pauseTime;
		}
		else
		{
			audioSource.UnPause();
		}
	}

	protected void StopAudio(string id)
	{
		if (IsNative())
		{
			AndroidNativeAudioPlayer.Stop(id, nativeAudioType);
			playing = false;
		}
		else
		{
			audioSource.Stop();
		}
	}

	protected void Release(string id)
	{
		StopAudio(id);
		Object.Destroy(audioSource.gameObject);
	}

	protected void SetVolume(string id, float volume)
	{
		this.volume = volume;
		if (IsNative())
		{
			AndroidNativeAudioPlayer.SetVolume(id, volume, nativeAudioType);
		}
		else
		{
			audioSource.volume = volume;
		}
	}
}
