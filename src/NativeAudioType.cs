/// <summary>
/// Audio channel categories numbered from 0: Music, Sound and Voice, then Master at 3.
/// </summary>
public enum NativeAudioType
{
    Music,
    Sound,
    Voice,
    Master
}
