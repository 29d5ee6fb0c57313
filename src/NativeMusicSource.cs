/*
 * Each instance wraps one music AudioSource and keeps its own playing, paused and muted flags.
 * PlayScheduled registers the source in the static list and starts a coroutine. That coroutine
 * either schedules the AudioSource on the DSP clock or, natively, walks actualMusicCut around the
 * ring once per cut length. Volume always passes through SetVolume, which picks the plugin or the
 * AudioSource by IsNative. actualMusicCut must be set before a native track starts, because
 * PlayScheduled sets the volume on it at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One playing music track. With music cuts on Android (Google and TV) the track is a ring of
/// short files played one after the other through the plugin, each for beatPackValue beats, the
/// next one loaded while the current one plays. Otherwise the track's AudioSource loops it.
/// </summary>
public class NativeMusicSource : NativeAudioSource
{
	public static Action onPlayMusicCutEvent = () => {};
	/// <summary>
	/// With a beat length of 0.5 s, 8 beats make each cut last 4 s.
	/// </summary>
	public static int beatPackValue = 8;

	private static List<NativeMusicSource> playingSources = new List<NativeMusicSource>();
	/// <summary>
	/// Only the tracks PauseAll paused, so ResumeAll leaves tracks the game paused itself
	/// untouched.
	/// </summary>
	private static List<NativeMusicSource> pausedByApp = new List<NativeMusicSource>();

	public MusicType type;
	/// <summary>
	/// Both start clocks are read before these frames pass, so the frames count inside delaySec
	/// rather than being added to it.
	/// </summary>
	public int waitForEndOfFrame;
	public int cutNumber;
	public MusicCuts actualMusicCut;
	public float scheduledTime;

	private bool musicCuts;
	private bool playing;
	private bool paused;
	private bool muted;
	private Coroutine fadeCoroutine;

	public NativeMusicSource(AudioSource sourcePrefab, MonoBehaviour script, Transform parent, MusicType type, bool musicCuts)
	{
		CreateSource(sourcePrefab, script, parent);
		this.type = type;
		this.musicCuts = musicCuts;
		nativeAudioType = NativeAudioType.Music;
		audioSource.gameObject.name = type.ToString();
		audioSource.loop = true;
	}

	#region Static
	public static void Initialize(int soundNumber)
	{
		if (NativePlatform())
		{
			AndroidNativeAudioPlayer.Initialize(soundNumber, NativeAudioType.Music);
		}
	}

	public static void Load(string id, string path, bool musicCuts)
	{
		if (NativePlatform() && musicCuts)
		{
			AndroidNativeAudioPlayer.Load(id, path, NativeAudioType.Music);
		}
		else
		{
			LoadedIds(NativeAudioType.Music).Add(id);
		}
	}

	public static void UnloadAll()
	{
		if (NativePlatform())
		{
			AndroidNativeAudioPlayer.UnLoadAll(NativeAudioType.Music);
		}
		else
		{
			LoadedIds(NativeAudioType.Music).Clear();
		}
	}

	/// <summary>
	/// Pauses the playing music while the app is in the background.
	/// </summary>
	public static void PauseAll()
	{
		if (NativePlatform())
		{
			AndroidNativeAudioPlayer.PauseAll(NativeAudioType.Music);
		}
		// IsPlaying is false for paused tracks, so a track already paused by the game is not taken
		// and stays paused after ResumeAll.
		pausedByApp = playingSources.FindAll(item => item.IsPlaying());
		foreach (NativeMusicSource item in pausedByApp)
		{
			item.SetPaused(true);
		}
	}

	/// <summary>
	/// Resumes what PauseAll paused.
	/// </summary>
	public static void ResumeAll()
	{
		if (NativePlatform())
		{
			AndroidNativeAudioPlayer.ResumeAll(NativeAudioType.Music);
		}
		foreach (NativeMusicSource item in pausedByApp)
		{
			if (item.IsPaused())
			{
				item.SetPaused(false);
			}
		}
		pausedByApp.Clear();
	}
	#endregion

	private bool IsNative()
	{
		return musicCuts && NativePlatform();
	}

	public override bool IsPlaying()
	{
		return playing && !paused;
	}

	public bool IsPaused()
	{
		return paused;
	}

	public bool IsMuted()
	{
		return muted;
	}

	/// <summary>
	/// Starts the track delaySec seconds from now, after waitForEndOfFrame frames.
	/// </summary>
	public void PlayScheduled(float delaySec)
	{
		// The flags are set before the coroutine starts, so a StopAudio during the delay is seen
		// at the check after the frame waits and cancels the start.
		playing = true;
		paused = false;
		playingSources.Add(this);
		SetVolume(allMuted ? 0f : GetGameMusicVolume());
		script.StartCoroutine(PlayScheduledEnumerator(delaySec));
	}

	private IEnumerator PlayScheduledEnumerator(float delaySec)
	{
		// For example, delaySec 0.5 at dspTime 10.0 schedules the AudioSource at 10.5 however many
		// frames are waited. The native path instead polls game time against start.
		double dspStart = AudioSettings.dspTime + delaySec;
		float start = Time.time + delaySec;
		for (int i = 0; i < waitForEndOfFrame; i++)
		{
			yield return new WaitForEndOfFrame();
		}
		if (!playing)
		{
			yield break;
		}
		if (!IsNative())
		{
			audioSource.PlayScheduled(dspStart);
			yield break;
		}
		while (Time.time < start)
		{
			yield return null;
		}
		// The cut length is read once, at start. elapsed begins full, so the first pass of the
		// loop plays the first cut at once.
		float cutLength = beatPackValue * BeatController.Instance.Timeline.GetBeatLength();
		float elapsed = cutLength;
		bool first = true;
		while (playing)
		{
			// Subtracting keeps the overshoot so cuts do not drift. With 4 s cuts, a frame ending
			// at 4.03 s starts the next cut and carries 0.03 s into it.
			if (elapsed >= cutLength)
			{
				elapsed -= cutLength;
				// The first pass plays actualMusicCut itself, and each later pass steps once
				// around the ring.
				if (!first)
				{
					actualMusicCut = actualMusicCut.nextMusicCuts;
				}
				first = false;
				PlayCut();
			}
			yield return null;
			if (!paused)
			{
				elapsed += Time.deltaTime;
			}
		}
	}

	private void PlayCut()
	{
		AndroidNativeAudioPlayer.Play(actualMusicCut.fileId, volume, 1, 0, 1f, NativeAudioType.Music);
		string next = actualMusicCut.nextMusicCuts.fileId;
		Load(next, AudioDatabase.musicDirectory + "/" + type.ToString() + "/" + next, true);
		onPlayMusicCutEvent();
	}

	public void Mute(bool mute, bool isDirectMute)
	{
		StopFade();
		muted = mute;
		directMute = isDirectMute;
		SetVolume(mute || allMuted ? 0f : GetGameMusicVolume());
	}

	/// <summary>
	/// Ramps the volume up to the game's music volume or down to silence over time; exchangeRate
	/// is the number of volume steps (0: every frame).
	/// </summary>
	public void Fade(bool fadeIn, float time, int exchangeRate)
	{
		StopFade();
		muted = !fadeIn;
		directMute = !fadeIn;
		fadeCoroutine = script.StartCoroutine(FadeEnumerator(fadeIn, time, exchangeRate));
	}

	private IEnumerator FadeEnumerator(bool fadeIn, float time, int exchangeRate)
	{
		float from = volume;
		float start = Time.time;
		while (Time.time - start < time)
		{
			SetVolume(Mathf.Lerp(from, fadeIn ? GetGameMusicVolume() : 0f, (Time.time - start) / time));
			// With time 2 s and exchangeRate 4, the volume changes every 0.5 s. The target is read
			// again on each step, so a settings change during a fade-in is followed.
			yield return exchangeRate > 0 ? new WaitForSeconds(time / exchangeRate) : null;
		}
		SetVolume(fadeIn ? GetGameMusicVolume() : 0f);
		fadeCoroutine = null;
		if (fadeIn)
		{
			onEndFadeIn();
		}
	}

	private void StopFade()
	{
		if (fadeCoroutine != null)
		{
			script.StopCoroutine(fadeCoroutine);
			fadeCoroutine = null;
		}
	}

	public override void SetVolume(float volume)
	{
		this.volume = volume;
		if (IsNative())
		{
			AndroidNativeAudioPlayer.SetVolume(actualMusicCut.fileId, volume, NativeAudioType.Music);
		}
		else
		{
			audioSource.volume = volume;
		}
	}

	public void Pause()
	{
		if (IsNative())
		{
			AndroidNativeAudioPlayer.Pause(actualMusicCut.fileId, NativeAudioType.Music);
		}
		SetPaused(true);
	}

	public void Resume()
	{
		if (IsNative())
		{
			AndroidNativeAudioPlayer.Resume(actualMusicCut.fileId, NativeAudioType.Music);
		}
		SetPaused(false);
	}

	private void SetPaused(bool pause)
	{
		paused = pause;
		// Native tracks change only the flag here, because Pause, Resume and the static PauseAll
		// and ResumeAll make the plugin calls themselves.
		if (IsNative())
		{
			return;
		}
		if (pause)
		{
			audioSource.Pause();
		}
		else
		{
			audioSource.UnPause();
		}
	}

	public void StopAudio()
	{
		StopFade();
		playing = false;
		paused = false;
		playingSources.Remove(this);
		if (IsNative())
		{
			AndroidNativeAudioPlayer.Stop(actualMusicCut.fileId, NativeAudioType.Music);
		}
		else
		{
			audioSource.Stop();
		}
	}
}
