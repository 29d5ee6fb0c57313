/*
 * Plays voice lines through NativeSoundSource's native player under the Voice category. Its static
 * helpers forward to the base statics with NativeAudioType.Voice, and its overrides pass the voice
 * type's name as the id, so Load, Play and Unload must all use that same name.
 */
using UnityEngine;

public class NativeVoiceSource : NativeSoundSource
{
    public VoiceType type;

    /// <summary>
    /// Passes a null SoundType to the base and keeps the voice type instead; the GameObject is
    /// renamed to the type name.
    /// </summary>
    public NativeVoiceSource(AudioSource audioSourcePrefab, MonoBehaviour script, Transform parent, VoiceType type)
        : base(audioSourcePrefab, script, parent, null)
    {
        this.nativeAudioType = NativeAudioType.Voice;
        this.type = type;
        this.audioSource.gameObject.name = type.ToString();
    }

    public static void Initialize(int soundNumber)
    {
        NativeSoundSource.Initialize(soundNumber, NativeAudioType.Voice);
    }

    public static void Load(string id, string directory)
    {
        NativeSoundSource.Load(id, directory, NativeAudioType.Voice);
    }

    public static void Load(string id, string path, string file)
    {
        NativeSoundSource.Load(id, path, file, NativeAudioType.Voice);
    }

    public static bool IsLoaded(string id)
    {
        return NativeSoundSource.IsLoaded(id, NativeAudioType.Voice);
    }

    public static void Unload(VoiceType type)
    {
        NativeSoundSource.Unload(type.ToString(), NativeAudioType.Voice);
    }

    public static void UnloadAll()
    {
        NativeSoundSource.UnloadAll(NativeAudioType.Voice);
    }

    /// <summary>
    /// Each override calls the base's id-based form, using the type's name as the native id.
    /// </summary>
    public override void SetVolume(float volume)
    {
        SetVolume(type.ToString(), volume);
    }

    public override void Play()
    {
        Play(type.ToString());
    }

    public override void Pause()
    {
        Pause(type.ToString());
    }

    public override void Resume()
    {
        Resume(type.ToString());
    }

    public override void StopAudio()
    {
        StopAudio(type.ToString());
    }

    public override void Release()
    {
        Release(type.ToString());
    }
}
