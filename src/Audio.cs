/*
 * Lists the audio file formats that database entries select per clip.
 */
using UnityEngine;

public class Audio
{
    public enum Extension
    {
        wav,
        ogg,
        mp3
    }
}
