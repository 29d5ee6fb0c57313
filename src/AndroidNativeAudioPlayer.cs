/*
 * Keeps a separate registry for each audio type (music, sound, voice) that maps caller-chosen clip
 * names to native sound ids, and each sound id to the stream id of its latest playback. Pool,
 * load, play and control calls are forwarded to AndroidNativeAudio. Initialize must run first for
 * a type so that its native pool exists. Load or Play then registers names, and Play records the
 * stream it starts. Stop, Pause, Resume and SetVolume resolve a name through both maps to reach
 * that stream, and UnLoadAll tears a type down so it can be initialized again.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;

public static class AndroidNativeAudioPlayer
{
    /// <summary>
    /// Maps names to sound ids for sounds; the constant only sets the initial capacity, so more
    /// entries can still be added.
    /// </summary>
    static Dictionary<string, int> soundIDs = new Dictionary<string, int>(maxSoundNumber);
    /// <summary>
    /// Maps a sound id to the stream of the most recent Play of that sound; each Play overwrites
    /// the previous entry.
    /// </summary>
    static Dictionary<int, int> soundStreamIDs = new Dictionary<int, int>(maxSoundNumber);
    static private Dictionary<string, int> musicIDs = new Dictionary<string, int>(maxMusicCut);
    static private Dictionary<int, int> musicStreamIDs = new Dictionary<int, int>(maxMusicCut);

    static private Dictionary<string, int> voiceIDs = new Dictionary<string, int>(maxMusicCut);
    static private Dictionary<int, int> voiceStreamIDs = new Dictionary<int, int>(maxMusicCut);

    /// <summary>
    /// Holds the types whose native pool has been made; Initialize checks it so makePool runs once
    /// per type, and UnLoadAll removes the type again.
    /// </summary>
    static LinkedList<NativeAudioType> initializedAudioList = new LinkedList<NativeAudioType>();

    const int maxMusicCut = 150;
    const int maxSoundNumber = 50;
    const int maxVoiceNumber = 8;

    /// <summary>
    /// Picks the name map for a type. Any value other than the three handled returns null, and
    /// callers dereference the result without a check, so such a value ends in a
    /// NullReferenceException.
    /// </summary>
    static Dictionary<string, int> GetIDs(NativeAudioType audioType)
    {
        switch (audioType)
        {
            case NativeAudioType.Music:
                return musicIDs;
            case NativeAudioType.Sound:
                return soundIDs;
            case NativeAudioType.Voice:
                return voiceIDs;
        }

        return null;
    }

    /// <summary>
    /// Same selection as GetIDs but for the stream maps, with the same null result for any other
    /// value.
    /// </summary>
    static Dictionary<int, int> GetStreamIDs(NativeAudioType audioType)
    {
        switch (audioType)
        {
            case NativeAudioType.Music:
                return musicStreamIDs;
            case NativeAudioType.Sound:
                return soundStreamIDs;
            case NativeAudioType.Voice:
                return voiceStreamIDs;
        }

        return null;
    }

    /// <summary>
    /// A second call with an already initialized type returns before makePool, so a different
    /// soundNumber is ignored until UnLoadAll removes the type.
    /// </summary>
    public static void Initialize(int soundNumber, NativeAudioType audioType)
    {
        if (initializedAudioList.Contains(audioType))
        {
            return;
        }
        initializedAudioList.AddLast(audioType);

        AndroidNativeAudio.makePool(soundNumber, audioType);
    }

    /// <summary>
    /// A name that is already registered is left as is: the path is not loaded and the old sound id
    /// stays, so reloading under the same name needs Unload first.
    /// </summary>
    public static void Load(string ID, string path, NativeAudioType audioType)
    {
        if (!GetIDs(audioType).ContainsKey(ID))
        {
            int newSoundID = AndroidNativeAudio.load(path, audioType);
            GetIDs(audioType).Add(ID, newSoundID);
        }
    }

    /// <summary>
    /// Works like the two-argument overload but passes path and file separately to the native
    /// loader.
    /// </summary>
    public static void Load(string ID, string path, string file, NativeAudioType audioType)
    {
        if (!GetIDs(audioType).ContainsKey(ID))
        {
            int newSoundID = AndroidNativeAudio.load(path, file, audioType);
            GetIDs(audioType).Add(ID, newSoundID);
        }
    }

    public static bool IsLoaded(string ID, NativeAudioType audioType)
    {
        if (GetIDs(audioType).ContainsKey(ID))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// The sound ids are read from the map for the native unloads before both maps are cleared. The
    /// pool is then released and the type dropped from the initialized list, so a later Initialize
    /// makes a new pool.
    /// </summary>
    public static void UnLoadAll(NativeAudioType audioType)
    {
        foreach (var musicID in GetIDs(audioType).Values)
        {
            AndroidNativeAudio.unload(musicID, audioType);
        }
        GetStreamIDs(audioType).Clear();
        GetIDs(audioType).Clear();

        AndroidNativeAudio.releasePool(audioType);
        initializedAudioList.Remove(audioType);
    }

    public static void Play(string ID,
        float volume = 1f,
        int priority = 1,
        int loop = 0,
        float rate = 1f,
        NativeAudioType audioType = NativeAudioType.Sound)
    {
        // Clamps rate into [0.5, 2]: 3 becomes 2, 0.2 becomes 0.5, and values in between pass
        // unchanged.
        if (rate > 2f)
        {
            rate = 2f;
        }
        else if (rate < 0.5f)
        {
            rate = 0.5f;
        }

        // A result of 0 means the name is not registered; CreateSoundIdByClipName then only
        // records a new name-to-id mapping and loads no file.
        int soundID = GetSoundIdByClipName(ID, audioType);
        if (soundID == 0)
        {
            soundID = CreateSoundIdByClipName(ID, audioType);
        }

        int newStreamID = AndroidNativeAudio.play(soundID, volume, volume, priority, loop, rate, audioType);
        // Only the newest stream per sound id is kept, so if a clip plays twice, Stop, Pause,
        // Resume and SetVolume reach only the later stream.
        if (!GetStreamIDs(audioType).ContainsKey(soundID))
        {
            GetStreamIDs(audioType).Add(soundID, newStreamID);
        }
        else
        {
            GetStreamIDs(audioType)[soundID] = newStreamID;
        }
    }

    /// <summary>
    /// Does nothing when the name is unknown or was never played, because the lookups then yield 0.
    /// </summary>
    public static void Stop(string ID, NativeAudioType audioType)
    {
        int streamId = GetStreamIdByClipName(ID, audioType);
        if (streamId != 0)
        {
            AndroidNativeAudio.stop(streamId, audioType);
        }
    }

    public static void Pause(string ID, NativeAudioType audioType)
    {
        int streamId = GetStreamIdByClipName(ID, audioType);
        if (streamId != 0)
        {
            AndroidNativeAudio.pause(streamId, audioType);
        }
    }

    public static void Resume(string ID, NativeAudioType audioType)
    {
        int streamId = GetStreamIdByClipName(ID, audioType);
        if (streamId != 0)
        {
            AndroidNativeAudio.resume(streamId, audioType);
        }
    }

    /// <summary>
    /// Acts on the whole native pool for the type and leaves both maps untouched.
    /// </summary>
    public static void ResumeAll(NativeAudioType audioType)
    {
        AndroidNativeAudio.resumeAll(audioType);
    }

    public static void PauseAll(NativeAudioType audioType)
    {
        AndroidNativeAudio.pauseAll(audioType);
    }

    public static void SetVolume(string ID, float value, NativeAudioType audioType)
    {
        int streamId = GetStreamIdByClipName(ID, audioType);
        if (streamId != 0)
        {
            AndroidNativeAudio.setVolume(streamId, value, -1f, audioType);
        }
    }

    /// <summary>
    /// An unknown name (sound id 0) is a no-op; otherwise the native unload runs before the stream
    /// entry and the name are removed.
    /// </summary>
    public static void Unload(string ID, NativeAudioType audioType)
    {
        int soundId = GetSoundIdByClipName(ID, audioType);
        if (soundId != 0)
        {
            AndroidNativeAudio.unload(soundId, audioType);
            GetStreamIDs(audioType).Remove(soundId);
            GetIDs(audioType).Remove(ID);
        }
    }

    /// <summary>
    /// Returns the existing id for a known name; otherwise it assigns the smallest positive integer
    /// not yet used as a value in the map. For example, with ids {1, 2, 4} the new id is 3. Each
    /// candidate costs a linear ContainsValue scan.
    /// </summary>
    internal static int CreateSoundIdByClipName(string ID, NativeAudioType audioType)
    {
        int soundID = 0;
        if (GetIDs(audioType).TryGetValue(ID, out soundID))
        {
            return soundID;
        }

        int newSoundID = 1;
        while (true)
        {
            if (!GetIDs(audioType).ContainsValue(newSoundID))
            {
                break;
            }
            newSoundID++;
        }
        GetIDs(audioType).Add(ID, newSoundID);
        return newSoundID;
    }

    /// <summary>
    /// Chains name to sound id to stream id. An unknown name gives sound id 0, which yields stream
    /// 0 unless 0 itself was stored as a sound id and played.
    /// </summary>
    internal static int GetStreamIdByClipName(string ID, NativeAudioType audioType)
    {
        int soundID = GetSoundIdByClipName(ID, audioType);
        return GetStreamIdBySoundId(soundID, audioType);
    }

    /// <summary>
    /// Returns 0 for an unknown name, so a native id of 0 stored by Load cannot be told apart from
    /// absence.
    /// </summary>
    internal static int GetSoundIdByClipName(string ID, NativeAudioType audioType)
    {
        int SoundID = 0;
        if (GetIDs(audioType).TryGetValue(ID, out SoundID))
        {
            return SoundID;
        }
        return 0;
    }

    private static int GetStreamIdBySoundId(int soundId, NativeAudioType audioType)
    {
        int streamId = 0;
        if (GetStreamIDs(audioType).TryGetValue(soundId, out streamId))
        {
            return streamId;
        }
        return 0;
    }
}
