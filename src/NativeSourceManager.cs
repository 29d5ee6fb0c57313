using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;

public class NativeSourceManager : MonoBehaviour
{

    #region AudioContainer
	/// <summary>
	/// Serializable so it can be edited in the Inspector; pairs an AudioSource prefab with the file
	/// extension of its clip.
	/// </summary>
	[System.Serializable]
    public class AudioContainer
    {
        public Audio.Extension extersion = Audio.Extension.wav;
        public AudioSource audioSourcePrefab = null;
        public bool paused = false;

        public AudioContainer(AudioSource audioSourcePrefab, Audio.Extension extersion)
        {
            this.extersion = extersion;
            this.audioSourcePrefab = audioSourcePrefab;
        }
    }
    #endregion

    #region SoundObject
    /// <summary>
    /// Carries a queued play request into PlaySoundEnumerator or PlayVoiceEnumerator, which run at
    /// least a frame end after the Play call. type is null for voice requests, whose VoiceType
    /// travels as a separate argument. A pitch of 4 or above leaves the source's pitch unchanged,
    /// because playback only calls SetPitch when pitch is below 4.
    /// </summary>
    private class SoundObject
    {
        public SoundType? type;
        public bool nativeSound;
        public float pitch;

        public SoundObject(SoundType? type, bool nativeSound, float pitch)
        {
            this.type = type;
            this.nativeSound = nativeSound;
            this.pitch = pitch;
        }
    }
    #endregion

    #region Fields
    /// <summary>
    /// Passed as the last argument of each Fade call in FadeIn.
    /// </summary>
    private int exchangeRate = 0;
    /// <summary>
    /// Duration given to Fade for both the fade-in and the fade-outs in FadeIn; hidden from the
    /// Inspector but public, so it can be set from code.
    /// </summary>
    [HideInInspector]
    public float musicFadeTime = 1f;
    /// <summary>
    /// Per-frame gate shared by the sound and voice play coroutines and by OnPlayMusicCut: while it
    /// is true, queued plays keep waiting to the end of the next frame. Each setter clears it again
    /// after one yield, so it stays set for about one frame.
    /// </summary>
    private bool playingSoundInThisFrame = false;
    /// <summary>
    /// Set in Awake and cleared in OnDestroy; Instance falls back to a scene search when it is
    /// null.
    /// </summary>
    private static NativeSourceManager instance = null;
    /// <summary>
    /// One set per category holding the sources created by the GetFreeGIUAudioSource overloads;
    /// volume, mute, pause and stop calls iterate these sets. Idle entries are pruned only when a
    /// new source of the same category is requested.
    /// </summary>
    private HashSet<NativeMusicSource> musicSourceList;
    private HashSet<NativeSoundSource> soundSourceList;
    private HashSet<NativeVoiceSource> voiceSourceList;
    /// <summary>
    /// Managed AudioClips stored by LoadWWW, keyed by voice type; PlayVoice uses them when a voice
    /// plays without the native player.
    /// </summary>
    private Dictionary<VoiceType, AudioClip> voiceAudioDictionary;
    /// <summary>
    /// Categories whose native system has been initialized. It is static but recreated in each
    /// Awake, and Initialize checks it so a category is initialized once until UnloadAll removes
    /// it.
    /// </summary>
    private static LinkedList<NativeAudioType> initializedSystemList;
    /// <summary>
    /// True only while music is paused because the app lost focus or was paused. The focus and
    /// pause callbacks can both fire for one transition, so this flag makes them pause and resume
    /// just once. It also limits resuming to music those callbacks paused themselves.
    /// </summary>
    private bool appWentBackground;
    #endregion

    #region Properties
    public static NativeSourceManager Instance
    {
        get
        {
            // ReferenceEquals tests the plain C# reference and bypasses Unity's overloaded null
            // check for destroyed objects. When no instance has run Awake yet, the scene is
            // searched, and the result is null if none exists.
            if (object.ReferenceEquals(instance, null))
            {
                instance = FindObjectOfType<NativeSourceManager>();
            }

            return NativeSourceManager.instance;
        }
    }
    #endregion

    #region Instance
    /// <summary>
    /// Unloads native data for Music, Sound and Voice in that order, then forgets every initialized
    /// category, so a later Initialize call for any category initializes it afresh;
    /// OnApplicationQuit calls it.
    /// </summary>
    public void Release()
    {
        UnloadAll(NativeAudioType.Music);
        UnloadAll(NativeAudioType.Sound);
        UnloadAll(NativeAudioType.Voice);
        initializedSystemList.Clear();
    }

    /// <summary>
    /// Handler for SaveManager's volume-change event. Master updates every category; Music updates
    /// only music; Sound updates sounds and voices, because voices use the game sound volume. A
    /// Voice change on its own updates nothing here. Sources that are not playing or are directly
    /// muted keep their volume.
    /// </summary>
    private void OnChangeVolume(NativeAudioType type)
    {
        if (type == NativeAudioType.Music || type == NativeAudioType.Master)
        {
            foreach (NativeMusicSource item in musicSourceList)
            {
                if (item.IsPlaying() && !item.IsDirectMute())
                {
                    item.SetVolume(NativeAudioSource.GetGameMusicVolume());
                }
            }
        }

        if (type == NativeAudioType.Sound || type == NativeAudioType.Master)
        {
            foreach (NativeSoundSource item in soundSourceList)
            {
                if (item.IsPlaying() && !item.IsDirectMute())
                {
                    item.SetVolume(NativeAudioSource.GetGameSoundVolume());
                }
            }
            foreach (NativeVoiceSource item in voiceSourceList)
            {
                if (item.IsPlaying() && !item.IsDirectMute())
                {
                    item.SetVolume(NativeAudioSource.GetGameSoundVolume());
                }
            }
        }
    }

    /// <summary>
    /// Mute all sound and music
    /// </summary>
    public void MuteAllSoundAndMusic(bool mute = true)
    {
        // Sets the shared direct-mute state first, then applies either 0 or the stored game volume
        // to each playing source that is not individually direct-muted; when unmuting, voices get
        // the sound volume.
        NativeAudioSource.DirectMute(mute);

        foreach (NativeMusicSource item in musicSourceList)
        {
            if (item.IsPlaying() && !item.IsDirectMute())
            {
                item.SetVolume(mute ? 0f : NativeAudioSource.GetGameMusicVolume());
            }
        }

        foreach (NativeSoundSource item in soundSourceList)
        {
            if (item.IsPlaying() && !item.IsDirectMute())
            {
                item.SetVolume(mute ? 0f : NativeAudioSource.GetGameSoundVolume());
            }
        }

        foreach (NativeVoiceSource item in voiceSourceList)
        {
            if (item.IsPlaying() && !item.IsDirectMute())
            {
                item.SetVolume(mute ? 0f : NativeAudioSource.GetGameSoundVolume());
            }
        }
    }

    /// <summary>
    /// Initializes a category's native player with voiceNumber once; repeated calls for an already
    /// listed category do nothing. The category is recorded before the switch, so a type outside
    /// Music, Sound and Voice is listed without any initialization.
    /// </summary>
    public void Initialize(int voiceNumber, NativeAudioType audioType)
    {
        if (!initializedSystemList.Contains(audioType))
        {
            initializedSystemList.AddLast(audioType);
            switch (audioType)
            {
                case NativeAudioType.Music:
					NativeMusicSource.Initialize(voiceNumber);
                    break;

                case NativeAudioType.Sound:
                    NativeSoundSource.Initialize(voiceNumber, NativeAudioType.Sound);
                    break;

                case NativeAudioType.Voice:
					NativeVoiceSource.Initialize(voiceNumber);
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Unloads the category's native data, then removes the category from initializedSystemList so
    /// that a later Initialize runs again. For types other than the three categories, only the list
    /// changes.
    /// </summary>
    public void UnloadAll(NativeAudioType audioType)
    {
        switch (audioType)
        {
            case NativeAudioType.Music:
                NativeMusicSource.UnloadAll();
                break;

            case NativeAudioType.Sound:
                NativeSoundSource.UnloadAll(NativeAudioType.Sound);
                break;

            case NativeAudioType.Voice:
                NativeVoiceSource.UnloadAll();
                break;
        }

        while (initializedSystemList.Remove(audioType)) ;//Classic solution: multiple occurrence, remove all of them
    }
    #endregion

    #region MonoBehaviour and request data
    /// <summary>
    /// Claims the singleton, subscribes to the volume and music-cut events, and builds the
    /// collections; SaveManager.Instance must already be available here. initializedSystemList is
    /// static, so every Awake resets it for all managers.
    /// </summary>
    void Awake()
    {
        instance = this;

        SaveManager.Instance.onChangeVolumeEvent += OnChangeVolume;
        NativeMusicSource.onPlayMusicCutEvent += OnPlayMusicCut;

        initializedSystemList = new LinkedList<NativeAudioType>();

        musicSourceList = new HashSet<NativeMusicSource>();
        soundSourceList = new HashSet<NativeSoundSource>();
        voiceSourceList = new HashSet<NativeVoiceSource>();
        voiceAudioDictionary = new Dictionary<VoiceType, AudioClip>();
    }

    /// <summary>
    /// Losing focus pauses music only if something is playing and this class has not already paused
    /// it. Regaining focus resumes only if this class did the pausing and some source is still
    /// paused.
    /// </summary>
    private void OnApplicationFocus(bool focusGained)
    {
        if (focusGained)
        {
            //music play
            if (appWentBackground && IsPausedMusic())
            {
                appWentBackground = false;
                ResumeAllMusic();
            }
        }
        else
        {
            //music pause
            if (!appWentBackground && IsPlayingMusic())
            {
                appWentBackground = true;
                PauseAllMusic();
            }
        }
    }

    /// <summary>
    /// Mirrors OnApplicationFocus. Both callbacks share appWentBackground, so whichever arrives
    /// first does the pause or resume and the other finds the flag already flipped.
    /// </summary>
    private void OnApplicationPause(bool paused)
    {

        if (paused)
        {
            //music pause
            if (!appWentBackground && IsPlayingMusic())
            {
                appWentBackground = true;
                PauseAllMusic();
            }
        }
        else
        {
            //music play
            if (appWentBackground && IsPausedMusic())
            {
                appWentBackground = false;
                ResumeAllMusic();
            }
        }
    }

    void OnApplicationQuit()
    {
        Release();
    }

    /// <summary>
    /// Clears the static reference first, so Instance will search the scene again.
    /// StopAllCoroutines cancels queued sound and voice plays and any pending ResumeAllMusic.
    /// Unsubscribing reads SaveManager.Instance, which must still be reachable at this point.
    /// </summary>
    void OnDestroy()
    {
        instance = null;
        StopAllCoroutines();
        StopAllMusic();

        SaveManager.Instance.onChangeVolumeEvent -= OnChangeVolume;
        NativeMusicSource.onPlayMusicCutEvent -= OnPlayMusicCut;
    }
    #endregion

    #region Music methods

    public void Load(MusicType[] musicTypes, bool musicCuts)
    {
        foreach (MusicType type in musicTypes)
        {
            Load(type, musicCuts);
        }
    }

    /// <summary>
    /// Registers music cut files with the native player, but only on the native platforms and only
    /// when musicCuts is true; otherwise nothing loads. Without loadAllCuts only cut 1 is loaded;
    /// with it, cuts load from 1 upward until androidMusicCutsNumber is passed.
    /// </summary>
    public void Load(MusicType musicType, bool musicCuts, bool loadAllCuts = false)
    {
        if ((PlatformChecker.PlatformType == PlatformTypes.AndroidGoogle ? true : false) ||
            (int?)PlatformChecker.PlatformType == -100)
        {
            if (musicCuts)
            {
                AudioDatabase.MusicEntry audioData = AudioDatabase.Instance.GetAudioData(musicType);
                // i <= 1 allows the first pass, loadAllCuts allows the later ones, and the count
                // check below ends the loop. With a count of 3 and loadAllCuts, cuts 01, 02 and 03
                // load and i = 4 returns. A count of 0 loads nothing.
                for (int i = 1; i <= 1 || loadAllCuts; i++)
                {
                    if (i > audioData.androidMusicCutsNumber)
                        return;
                    string file = audioData.androidMusicCutsPrefix + (i >= 10 ? string.Empty + i : "0" + i);
                    string path = AudioDatabase.musicDirectory + "/" + musicType.ToString();
                    path += "/" + file + "." + audioData.androidMusicCutsExtension.ToString();
                    NativeMusicSource.Load(file + "." + audioData.androidMusicCutsExtension.ToString(), path, musicCuts);
                }
            }
        }
    }

    /// <summary>
    /// Creates a new source for the track and, on the native platforms with musicCuts, builds its
    /// cut chain. Playback is scheduled after BeatController's beat length when a BeatController
    /// exists, and with no wait otherwise. Mute is applied after scheduling, with isMute used as
    /// both the mute and the direct-mute flag.
    /// </summary>
    public void Play(MusicType type, int waitForEndOfFrame = 1, bool isMute = false, bool musicCuts = false)
    {
        NativeMusicSource musicSource = GetFreeGIUAudioSource(type, musicCuts);
        // GetFreeGIUAudioSource returns null when the database has no entry for the type; the
        // request is logged and dropped.
        if (musicSource == null)
        {
            Logger.Log("Nincs audioSource: " + type.ToString());
            return;
        }

        musicSource.waitForEndOfFrame = waitForEndOfFrame;

        if ((PlatformChecker.PlatformType == PlatformTypes.AndroidGoogle ? true : false) ||
            (int?)PlatformChecker.PlatformType == -100)
        {
            if (musicCuts)
            {
                NativeMusicSource.beatPackValue = 8;
                AudioDatabase.MusicEntry audioData = AudioDatabase.Instance.GetAudioData(type);
                musicSource.cutNumber = audioData.androidMusicCutsNumber;
                // Cut names follow the naming in Load, so the chain refers to the ids Load
                // registered. The cuts form a ring: with 3 cuts the chain runs 01, 02, 03 and back
                // to 01, and with 1 cut the first cut points to itself.
                MusicCuts first = musicSource.actualMusicCut = new MusicCuts(audioData.androidMusicCutsPrefix + "01." + audioData.androidMusicCutsExtension.ToString(), 1);
                MusicCuts pt = first;

                for (int i = 2; i <= audioData.androidMusicCutsNumber; i++)
                {
                    pt.nextMusicCuts = new MusicCuts(audioData.androidMusicCutsPrefix + (i >= 10 ? string.Empty + i : "0" + i) + "." + audioData.androidMusicCutsExtension.ToString(), i);
                    pt = pt.nextMusicCuts;
                }
                pt.nextMusicCuts = first;
            }
        }

        float firstWaitTime = 0f;
        if (BeatController.Instance != null)
        {
            firstWaitTime = BeatController.Instance.Timeline.GetBeatLength();
        }

        // On one specific device model the start is moved 0.125 earlier, and the adjusted time is
        // also stored in scheduledTime.
        if (SystemInfo.deviceModel.Contains("HUAWEI GRA"))
        {
            Logger.Log("HUAWEI GRA devices");
            firstWaitTime = firstWaitTime - 0.125f;
            musicSource.scheduledTime = firstWaitTime;
        }
        musicSource.PlayScheduled(firstWaitTime);
        musicSource.Mute(isMute, isMute);
    }

    /// <summary>
    /// Affects only playing sources of the type; paused ones keep their mute state.
    /// </summary>
    public void Mute(MusicType type, bool mute, bool isDirectMute = false)
    {
        foreach (NativeMusicSource item in musicSourceList)
        {
            if (item.IsPlaying() && item.type == type)
            {
                item.Mute(mute, isDirectMute);
            }
        }
    }

    /// <summary>
    /// Crossfades to the given track. Every source of that type fades in; one that is not playing
    /// logs an error first but is still faded. Every other source that is playing and unmuted fades
    /// out, while muted ones are left alone.
    /// </summary>
    public void FadeIn(MusicType type)
    {
        foreach (NativeMusicSource item in musicSourceList)
        {
            if (item.type == type)
            {
                if (!item.IsPlaying())
                {
                    Logger.LogError("Nem megy a zene: " + type.ToString());
                }
                item.Fade(true, musicFadeTime, exchangeRate);
            }
            else if (item.IsPlaying() && !item.IsMuted())
            {
                item.Fade(false, musicFadeTime, exchangeRate);
            }
        }
    }

    public void Pause(MusicType type)
    {
        foreach (NativeMusicSource item in musicSourceList)
        {
            if (item.IsPlaying() && item.type == type)
            {
                item.Pause();
            }
        }
    }

    /// <summary>
    /// Only sources that report IsPaused are resumed, so a stopped source of the type stays silent.
    /// </summary>
    public void Resume(MusicType type)
    {
        foreach (NativeMusicSource item in musicSourceList)
        {
            if (item.IsPaused() && item.type == type)
            {
                item.Resume();
            }
        }
    }

    public void Stop(MusicType type)
    {
        foreach (NativeMusicSource item in musicSourceList)
        {
            if (item.IsPlaying() && item.type == type)
            {
                item.StopAudio();
            }
        }
    }

    /// <summary>
    /// Pauses through NativeMusicSource's static PauseAll rather than through this class's set,
    /// unlike PausedMusic, which pauses each playing source in musicSourceList.
    /// </summary>
    public void PauseAllMusic()
    {
        NativeMusicSource.PauseAll();
    }

    /// <summary>
    /// ResumeAll runs three frames later rather than immediately; if the manager is destroyed
    /// first, StopAllCoroutines in OnDestroy cancels it.
    /// </summary>
    public void ResumeAllMusic()
    {
        StartCoroutine(ResumeAllMusicEnumerator());
    }

    /// <summary>
    /// Raised by NativeMusicSource for a music cut; holds the per-frame gate for one frame, so
    /// queued sound and voice plays wait at least until the next frame.
    /// </summary>
    private void OnPlayMusicCut()
    {
        StartCoroutine(WaitSoundEnumeratorEndOfFrame());
    }

    IEnumerator ResumeAllMusicEnumerator()
    {
        yield return null;
        yield return null;
        yield return null;

        NativeMusicSource.ResumeAll();
    }

    /// <summary>
    /// Only sources still in musicSourceList are considered; an empty set gives false.
    /// </summary>
    private bool IsPlayingMusic()
    {
        foreach (NativeMusicSource item in musicSourceList)
        {
            if (item.IsPlaying())
            {
                return true;
            }
        }

        return false;
    }

    private bool IsPausedMusic()
    {
        foreach (NativeMusicSource item in musicSourceList)
        {
            if (item.IsPaused())
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Stop all music
    /// </summary>
    public void StopAllMusic()
    {
        // The null check lets OnDestroy call this even if Awake never created the set.
        if (musicSourceList != null)
        {
            foreach (NativeMusicSource item in musicSourceList)
            {
                if (item.IsPlaying())
                {
                    item.StopAudio();
                }
            }
        }
    }

    /// <summary>
    /// Parused all music
    /// </summary>
    public void PausedMusic()
    {
        if (musicSourceList != null)
        {
            foreach (NativeMusicSource item in musicSourceList)
            {
                if (item.IsPlaying())
                {
                    item.Pause();
                }
            }
        }
    }

    /// <summary>
    /// Resume all music
    /// </summary>
    public void ResumeMusic()
    {
        if (musicSourceList != null)
        {
            foreach (NativeMusicSource item in musicSourceList)
            {
                if (item.IsPaused())
                {
                    item.Resume();
                }
            }
        }
    }

    private bool IsPlaying(MusicType type)
    {
        foreach (NativeMusicSource item in musicSourceList)
        {
            if (item.type == type && item.IsPlaying())
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Despite the name, no source is reused. Every source that is neither playing nor paused is
    /// destroyed, and then a new one is always created for the type. It iterates a copy because
    /// removing from a HashSet while enumerating that same set throws.
    /// </summary>
    private NativeMusicSource GetFreeGIUAudioSource(MusicType type, bool musicCuts)
    {
        AudioDatabase.MusicEntry audioData = AudioDatabase.Instance.GetAudioData(type);

        if (audioData == null)
        {
            return null;
        }
        foreach (NativeMusicSource item in new List<NativeMusicSource>(musicSourceList))
        {
            if (!item.IsPlaying() && !item.IsPaused())
            {
                musicSourceList.Remove(item);
                Destroy(item.audioSource.gameObject);
            }
        }
        NativeMusicSource newSource = new NativeMusicSource(audioData.sourcePrefab, this, transform, type, musicCuts);
        musicSourceList.Add(newSource);
        return newSource;
    }
    #endregion

    #region Sound methods
    public void Load(SoundType[] soundTypes, bool nativeSound = true)
    {
        foreach (SoundType type in soundTypes)
        {
            Load(type, nativeSound);
        }
    }

    /// <summary>
    /// Loads a sound into the native player once, under its SoundType name, from
    /// soundDirectory/&lt;clip name&gt;.&lt;extension&gt;. The clip name comes from the prefab's
    /// ClipNameHolder component. Non-native requests, and any request on other platforms, load
    /// nothing here.
    /// </summary>
    public void Load(SoundType type, bool nativeSound = true)
    {
        if ((PlatformChecker.PlatformType == PlatformTypes.AndroidGoogle ? true : false) ||
            (int?)PlatformChecker.PlatformType == -100)
        {
            if (nativeSound)
            {
                AudioDatabase.SoundEntry audioData = AudioDatabase.Instance.GetAudioData(type);

                if (!NativeSoundSource.IsLoaded(type.ToString(), NativeAudioType.Sound))
                {
                    string directory = AudioDatabase.soundDirectory;
                    string file = audioData.sourcePrefab.GetComponent<ClipNameHolder>().ClipName;
                    directory += "/" + file + "." + audioData.extension.ToString();
                    NativeSoundSource.Load(type.ToString(), directory, NativeAudioType.Sound);
                }
            }
        }
    }

    /// <summary>
    /// Counts only sources still near the start of playback (position below 0.12). This lets Play
    /// skip a repeat of a sound that has just started, while overlap is allowed once the sound has
    /// run a little.
    /// </summary>
    public bool IsPlaying(SoundType type)
    {
        foreach (NativeSoundSource item in soundSourceList)
        {
            if (item.type == type && item.IsPlaying() && item.GetPosition() < 0.12f)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// pitch defaults to 4, which PlaySound treats as leaving the source's pitch unchanged. A
    /// native sound that is not yet loaded is logged as an error and loaded synchronously before
    /// being queued.
    /// </summary>
    public void Play(SoundType? type, bool nativeSound = true, float pitch = 4f)
    {
        // Early exit if type is null or sound has just started playing
        if (!type.HasValue || IsPlaying(type.Value))
            return;

        if ((PlatformChecker.PlatformType == PlatformTypes.AndroidGoogle ? true : false) ||
                (int?)PlatformChecker.PlatformType == -100)
        {
            if (nativeSound && !AndroidNativeAudioPlayer.IsLoaded(type.Value.ToString(), NativeAudioType.Sound))
            {
                Logger.LogError("Ez a hang nincs előre betöltve: " + type.ToString());
                Load(type.Value);
            }
        }

        // Playback is deferred to a coroutine, so the sound starts at the end of this frame at the
        // earliest.
        StartCoroutine(PlaySoundEnumerator(new SoundObject(type, nativeSound, pitch)));
    }

    /// <summary>
    /// Because the flag is held through one yield, it is cleared during the next frame's coroutine
    /// update.
    /// </summary>
    IEnumerator WaitSoundEnumeratorEndOfFrame()
    {
        playingSoundInThisFrame = true;
        yield return null;
        playingSoundInThisFrame = false;

    }

    /// <summary>
    /// Waits to the end of the frame, then keeps waiting one frame at a time while another play
    /// holds the gate. Two requests queued in the same frame therefore start in consecutive frames:
    /// the first sets the flag, and the second sees it and waits one more end-of-frame.
    /// </summary>
    IEnumerator PlaySoundEnumerator(SoundObject sound)
    {
        yield return new WaitForEndOfFrame();
        while (playingSoundInThisFrame)
        {
            yield return new WaitForEndOfFrame();
        }

        playingSoundInThisFrame = true;
        PlaySound(sound);
        yield return null;
        playingSoundInThisFrame = false;
    }

    /// <summary>
    /// The try/catch matters here. An exception escaping PlaySound would end PlaySoundEnumerator
    /// before it clears playingSoundInThisFrame, and that would leave every later sound and voice
    /// play waiting.
    /// </summary>
    void PlaySound(SoundObject sound)
    {
        try
        {
            NativeSoundSource soundSource = GetFreeGIUAudioSource(sound.type.Value);
            soundSource.nativeSound = sound.nativeSound;

            if (soundSource != null)
            {
                if (sound.pitch < 4f)
                {
                    soundSource.SetPitch(sound.pitch);
                }
                soundSource.Play();
            }
        }
        catch (Exception e)
        {
            Logger.LogException(e);
        }
    }

    /// <summary>
    /// Stops every source of the type, whatever its state.
    /// </summary>
    public void Stop(SoundType type)
    {
        foreach (NativeSoundSource item in soundSourceList)
        {
            if (item.type == type)
                item.StopAudio();
        }
    }

    /// <summary>
    /// Get audioSourceComponent from database and return AudioSource type
    /// </summary>

    private NativeSoundSource GetFreeGIUAudioSource(SoundType type)
    {
        // Like the music variant, no source is reused: all non-playing sound sources are destroyed
        // and a new one is always created. Candidates are gathered into a separate list first, so
        // the set is not modified while it is being enumerated. A source whose IsPlaying throws is
        // logged and kept.
        NativeSoundSource audio = null;

        AudioDatabase.SoundEntry audioData = AudioDatabase.Instance.GetAudioData(type);
        LinkedList<NativeSoundSource> freeNativeSources = new LinkedList<NativeSoundSource>();

        foreach (NativeSoundSource item in soundSourceList)
        {
            try
            {
                if (!item.IsPlaying())
                {
                    freeNativeSources.AddLast(item);
                }
            }
            catch (Exception e)
            {
                Logger.LogException(e);
            }
        }

        if (freeNativeSources != null && freeNativeSources.Count > 0 && freeNativeSources.First != null)
        {
            for (LinkedListNode<NativeSoundSource> item = freeNativeSources.First; item != null; item = item.Next)
            {
                soundSourceList.Remove(item.Value);
                if (item.Value != null && item.Value.audioSource != null && item.Value.audioSource.gameObject != null)
                {
                    Destroy(item.Value.audioSource.gameObject);
                }
            }
        }

        audio = new NativeSoundSource(audioData.sourcePrefab, this, transform, type);
        soundSourceList.Add(audio);
        return audio;
    }
    #endregion

    #region Voice methods

    /// <summary>
    /// Native voices are looked up in the native player by type name; managed ones count as loaded
    /// once LoadWWW has stored a clip.
    /// </summary>
    public bool IsLoaded(VoiceType type, bool nativeSound = true)
    {
        if (nativeSound)
            return NativeVoiceSource.IsLoaded(type.ToString());
        else
            return voiceAudioDictionary.ContainsKey(type);
    }

    /// <summary>
    /// On the native platforms, a native request loads &lt;type&gt;.&lt;extension&gt; from the
    /// Voice folder under persistentDataPath. A non-native request, or any request on other
    /// platforms, starts LoadWWW instead. LoadWWW finishes asynchronously, so the clip may not
    /// exist yet when Load returns.
    /// </summary>
    public void Load(VoiceType type, bool nativeSound = true)
    {
        if ((PlatformChecker.PlatformType == PlatformTypes.AndroidGoogle ? true : false) ||
            (int?)PlatformChecker.PlatformType == -100)
        {
            AudioDatabase.VoiceEntry audioData = AudioDatabase.Instance.GetAudioData(type);

            if (nativeSound)
            {
                if (!NativeVoiceSource.IsLoaded(type.ToString()))
                {
                    string file = type.ToString() + "." + audioData.extension.ToString();
                    NativeVoiceSource.Load(type.ToString(), Application.persistentDataPath + "/Voice/", file);
                }
            }
            else
            {
                StartCoroutine(LoadWWW(type));
            }
        }
        else
        {
            StartCoroutine(LoadWWW(type));
        }
    }

    /// <summary>
    /// The dictionary is checked again after the download, because another LoadWWW for the same
    /// type may have finished in the meantime and Dictionary.Add would throw on the duplicate key.
    /// The clip is decoded as a 2D, streamed WAV, whatever extension the database gives.
    /// </summary>
    IEnumerator LoadWWW(VoiceType type)
    {
        AudioClip existsClip = null;
        if (!voiceAudioDictionary.TryGetValue(type, out existsClip))
        {
            AudioDatabase.VoiceEntry audioData = AudioDatabase.Instance.GetAudioData(type);
            string file = type.ToString() + "." + audioData.extension.ToString();
            string path = "file:///" + Application.persistentDataPath + "/Voice/" + file;
            WWW www = new WWW(path);
            yield return www;
            AudioClip audioClip = www.GetAudioClip(false, true, AudioType.WAV);
            www.Dispose();
            audioClip.name = type.ToString();
            if (!voiceAudioDictionary.TryGetValue(type, out existsClip))
            {
                voiceAudioDictionary.Add(type, audioClip);
            }
        }
    }

    /// <summary>
    /// Uses the same start-of-playback window as the SoundType overload.
    /// </summary>
    public bool IsPlaying(VoiceType type)
    {
        foreach (NativeVoiceSource item in voiceSourceList)
        {
            if (item.type == type && item.IsPlaying() && item.GetPosition() < 0.12f)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// A native voice that is not yet loaded is logged as an error and loaded synchronously. The
    /// queued request carries a null SoundType and passes the voice type separately.
    /// </summary>
    public void Play(VoiceType? type, bool nativeSound = true, float pitch = 4f)
    {
        if (!type.HasValue)
            return;

        VoiceType _type = type.Value;

        if ((PlatformChecker.PlatformType == PlatformTypes.AndroidGoogle ? true : false) ||
                (int?)PlatformChecker.PlatformType == -100)
        {
            if (nativeSound)
            {
                if (!NativeVoiceSource.IsLoaded(_type.ToString()))
                {
                    Logger.LogError("Ez a hang nincs előre betöltve: " + type.ToString());
                    Load(_type);
                }
            }
        }
        StartCoroutine(PlayVoiceEnumerator(new SoundObject(null, nativeSound, pitch), _type));
    }

    /// <summary>
    /// Stops every voice source of the type, playing or not.
    /// </summary>
    public void Stop(VoiceType type)
    {
        foreach (NativeVoiceSource item in voiceSourceList)
        {
            if (item.type == type)
                item.StopAudio();
        }
    }

    /// <summary>
    /// Uses the same gating as PlaySoundEnumerator. PlayVoice is started as a nested coroutine and
    /// does not yield before Play, so the voice starts in this frame while the gate is held.
    /// </summary>
    IEnumerator PlayVoiceEnumerator(SoundObject sound, VoiceType type)
    {
        yield return new WaitForEndOfFrame();
        while (playingSoundInThisFrame)
        {
            yield return new WaitForEndOfFrame();
        }

        playingSoundInThisFrame = true;
        StartCoroutine(PlayVoice(sound, type));
        yield return null;
        playingSoundInThisFrame = false;
    }

    /// <summary>
    /// Off the native platforms, nativeSound is forced to false whatever the request said; the
    /// expression parses as (platform check) ? sound.nativeSound : false. For a managed voice, the
    /// clip from voiceAudioDictionary is assigned once LoadWWW has finished; otherwise no clip is
    /// assigned here before Play.
    /// </summary>
    IEnumerator PlayVoice(SoundObject sound, VoiceType type)
    {
        NativeVoiceSource soundSource = GetFreeGIUAudioSource(type);
        if (sound.pitch < 4f)
        {
            soundSource.SetPitch(sound.pitch);
        }
        bool nativeSound = (PlatformChecker.PlatformType == PlatformTypes.AndroidGoogle ? true : false) ||
            (int?)PlatformChecker.PlatformType == -100 ? sound.nativeSound : false;
        soundSource.nativeSound = nativeSound;
        AudioClip audioClip;
        if (soundSource != null && !nativeSound)
        {
            if (voiceAudioDictionary.TryGetValue(type, out audioClip) && soundSource.audioSource != null)
            {
                soundSource.audioSource.clip = voiceAudioDictionary[type];
            }
        }
        soundSource.Play();
        yield return null;
    }

    /// <summary>
    /// Same policy as the SoundType variant: non-playing voice sources are destroyed and a new
    /// source is always created.
    /// </summary>
    private NativeVoiceSource GetFreeGIUAudioSource(VoiceType type)
    {
        NativeVoiceSource audio = null;

        AudioDatabase.VoiceEntry audioData = AudioDatabase.Instance.GetAudioData(type);
        LinkedList<NativeVoiceSource> freeNativeSources = new LinkedList<NativeVoiceSource>();

        foreach (NativeVoiceSource item in voiceSourceList)
        {
            try
            {
                if (!item.IsPlaying())
                {
                    freeNativeSources.AddLast(item);
                }
            }
            catch (Exception e)
            {
                Logger.LogException(e);
            }
        }

        if (freeNativeSources != null && freeNativeSources.Count > 0 && freeNativeSources.First != null)
        {
            for (LinkedListNode<NativeVoiceSource> item = freeNativeSources.First; item != null; item = item.Next)
            {
                voiceSourceList.Remove(item.Value);
                if (item.Value != null && item.Value.audioSource != null && item.Value.audioSource.gameObject != null)
                {
                    Destroy(item.Value.audioSource.gameObject);
                }
            }
        }

        audio = new NativeVoiceSource(audioData.sourcePrefab, this, transform, type);
        voiceSourceList.Add(audio);
        return audio;
    }

    /// <summary>
    /// Unload audio file
    /// </summary>
    public void Unload(VoiceType type)
    {
        // Drops both the native copy and any managed clip; removing a missing key from the
        // dictionary returns false without throwing.
        NativeVoiceSource.Unload(type);
        voiceAudioDictionary.Remove(type);
    }

    #endregion
}
