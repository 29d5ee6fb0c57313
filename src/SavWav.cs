/*
 * Writes AudioClips to 16-bit PCM WAV files and provides sample edits: trimming quiet ends, peak
 * normalization and gain. Saving reserves a 44-byte header, appends the converted samples, and
 * then seeks back to fill the header, whose RIFF size depends on the final file length. The
 * overload with a path trims and normalizes the clip first. The other writes the clip unchanged
 * under the persistent data folder.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System.Linq;
public static class SavWav
{
    /// <summary>
    /// Size of the canonical RIFF/WAVE PCM header written by WriteHeader.
    /// </summary>
    const int HEADER_SIZE = 44;
    public static bool Save(string filename, AudioClip clip, string filepath, int silencePercentage = 4)
    {
        // A null path falls back to the two-argument overload, which also skips normalization.
        if (filepath == null)
        {
            return Save(filename, clip);
        }
        if (!filename.ToLower().EndsWith(".wav"))
        {
            filename += ".wav";
        }
        // The folder and name are joined without a separator, so filepath must end with one.
        filepath = filepath + filename;
        Logger.Log(filepath);

        // Make sure directory exists if user is saving to sub dir.
        Directory.CreateDirectory(Path.GetDirectoryName(filepath));
        // The default silencePercentage of 4 trims ends quieter than 0.04 before normalizing.
        AudioClip norm = Normalize(clip, silencePercentage);
        using (var fileStream = CreateEmpty(filepath))
        {
            ConvertAndWrite(fileStream, norm);
            // Must follow the data write, because the RIFF size is read from the stream length.
            WriteHeader(fileStream, norm);
        }

        return true;
    }

    public static bool Save(string filename, AudioClip clip)
    {
        if (!filename.ToLower().EndsWith(".wav"))
        {
            filename += ".wav";
        }
        
        // Without a folder argument, files go to a Voice folder under the app's persistent data
        // path.
        var filepath = Path.Combine(Application.persistentDataPath + "/Voice/", filename);
        Debug.Log(filepath);

        // Make sure directory exists if user is saving to sub dir.
        Directory.CreateDirectory(Path.GetDirectoryName(filepath));
        
        using (var fileStream = CreateEmpty(filepath))
        {
            ConvertAndWrite(fileStream, clip);
            WriteHeader(fileStream, clip);
        }

        return true;
    }

    public static AudioClip Normalize(AudioClip clip, int silencePercentage)
    {
        float[] samples = new float[clip.samples * clip.channels];
        clip.GetData(samples, 0);

        float silenceThreshold = 0.01f; // Silence threshold (adjust as needed)
        float maxRange = 1f;
        float segmentSize = maxRange / silenceThreshold;

        // Initialize buckets
        int[] buckets = new int[(int)segmentSize + 1];
        for (int i = 0; i < buckets.Length; i++)
        {
            buckets[i] = 0;
        }

        float min = samples[0];
        float max = samples[0];
        for (int i = 0; i < samples.Length; i++)
        {
            if (Mathf.Abs(samples[i]) < min)
            {
                min = samples[i];
            }
            // max ends as the largest absolute sample value in the untrimmed clip.
            if (Mathf.Abs(samples[i]) > max)
            {
                max = Mathf.Abs(samples[i]);
            }
            for (int j = 0; j < buckets.Length - 1; j++)
            {
                float rangeMin = j * silenceThreshold;
                float rangeMax = (j + 1) * silenceThreshold;
                if (Mathf.Abs(samples[i]) >= rangeMin && Mathf.Abs(samples[i]) < rangeMax)
                {
                    buckets[j]++;
                    break;
                }
            }
        }

        AudioClip clipWithoutSilence = TrimSilence(clip, silenceThreshold * silencePercentage);
        min = silenceThreshold * silencePercentage;

        // Normalize the audio clip

        
        samples = new float[clipWithoutSilence.samples * clipWithoutSilence.channels];
        clipWithoutSilence.GetData(samples, 0);

        // Scales the peak to full range; a peak of 0.5 gives multiplier 2, turning 0.3 into 0.6,
        // and a silent clip stays unchanged.
        float multiplier = max > 0f ? 1f / max : 1f;
        for (int i = 0; i < samples.Length; i++)
        {
            samples[i] = Mathf.Clamp((samples[i]) * multiplier, -1f, 1f);
        }

        AudioClip normalized = AudioClip.Create("TempClip", clipWithoutSilence.samples, clipWithoutSilence.channels, clipWithoutSilence.frequency, false);
        normalized.SetData(samples, 0);

        return normalized;
    }

    public static AudioClip TrimSilence(AudioClip clip, float min)
    {
        float[] samples = new float[clip.samples * clip.channels];

        clip.GetData(samples, 0);
 
        return TrimSilence(new List<float>(samples), min, clip.channels, clip.frequency);
    }
 
    public static AudioClip TrimSilence(List<float> samples, float min, int channels, int hz)
    {
        return TrimSilence(samples, min, channels, hz, false, false);
    }
 
    /// <summary>
    /// Removes leading and trailing samples whose magnitude is at most min, cutting only on whole
    /// frames so channels stay interleaved.
    /// </summary>
    public static AudioClip TrimSilence(List<float> samples, float min, int channels, int hz, bool _3D, bool stream)
    {
        int i = 0;
        for (; i < samples.Count; i++)
        {
            if (Mathf.Abs(samples[i]) > min)
            {
                break;
            }
        }
        // Steps back one sample and then rounds down to a frame start; with 2 channels and the
        // first loud sample at 5, 4 samples are removed and the kept data starts at index 4.
        i--;
        samples.RemoveRange(0, Mathf.Max(i - i % channels, 0));

        i = samples.Count - 1;

        // Index 0 is never tested, so when no later sample is loud the loop ends at 0.
        for (; i > 0; i--)
        {
            if (Mathf.Abs(samples[i]) > min)
            {
                break;
            }
        }

        // Rounds up to the last sample of that frame; with 2 channels and the last loud sample at
        // 6, i becomes 7 and everything from 8 on is removed.
        i += channels - 1 - i % channels;
        samples.RemoveRange(i + 1, samples.Count - i - 1);
 
        // The clip is at least one frame long, and data is only set when samples remain.
        AudioClip clip = AudioClip.Create("TempClip", samples.Count >= channels ? samples.Count / channels : 1, channels, hz, stream);
        if (samples.Count > 0)
        {
            clip.SetData(samples.ToArray(), 0);
        }
         
        return clip;
    }

    /// <summary>
    /// Scales every sample and clamps to -1..1, so 0.6 with value 2 becomes 1.
    /// </summary>
    public static AudioClip VolumeUp(AudioClip inClip, float value)
    {
        float[] samples = new float[inClip.samples * inClip.channels];
        inClip.GetData(samples, 0);
        for (int i = 0; i < samples.Length; i++)
        {
            samples[i] = Mathf.Clamp((samples[i]) * value, -1f, 1f);
        }

        AudioClip normalized = AudioClip.Create("TempClip", inClip.samples, inClip.channels, inClip.frequency, false);
        normalized.SetData(samples, 0);
        return normalized;
    }

    static FileStream CreateEmpty(string filepath)
    {
        var fileStream = new FileStream(filepath, FileMode.Create);
        byte emptyByte = new byte();

        // Reserves the header space with zero bytes so samples start at byte 44.
        for (int i = 0; i < HEADER_SIZE; i++) //preparing the header
        {
            fileStream.WriteByte(emptyByte);
        }

        return fileStream;
    }

    static void ConvertAndWrite(FileStream fileStream, AudioClip clip)
    {
        float[] samples = new float[clip.samples * clip.channels];

        clip.GetData(samples, 0);

        Int16[] intData = new Int16[samples.Length];
        //converting in 2 steps : float[] to Int16[], //then Int16[] to Byte[]

        Byte[] bytesData = new Byte[samples.Length * 2];
        //bytesData array is twice the size of //dataSource array because a float converted in Int16 is 2 bytes.

        int rescaleFactor = 32767; //to convert float to Int16

        for (int i = 0; i < samples.Length; i++)
        {
            // Scales to 16-bit and truncates toward zero, so 0.5 becomes 16383 and 1.0 becomes
            // 32767.
            intData[i] = (short)(samples[i] * rescaleFactor);
            Byte[] byteArr = new Byte[2];
            byteArr = BitConverter.GetBytes(intData[i]);
            byteArr.CopyTo(bytesData, i * 2);
        }

        fileStream.Write(bytesData, 0, bytesData.Length);
    }

    static void WriteHeader(FileStream fileStream, AudioClip clip)
    {

        var hz = clip.frequency;
        var channels = clip.channels;
        var samples = clip.samples;

        // Overwrites the reserved zero bytes at the start of the file.
        fileStream.Seek(0, SeekOrigin.Begin);

        Byte[] riff = System.Text.Encoding.UTF8.GetBytes("RIFF");
        fileStream.Write(riff, 0, 4);

        // The RIFF size is the file length minus the 8 bytes of "RIFF" and this field.
        Byte[] chunkSize = BitConverter.GetBytes(fileStream.Length - 8);
        fileStream.Write(chunkSize, 0, 4);

        Byte[] wave = System.Text.Encoding.UTF8.GetBytes("WAVE");
        fileStream.Write(wave, 0, 4);

        Byte[] fmt = System.Text.Encoding.UTF8.GetBytes("fmt ");
        fileStream.Write(fmt, 0, 4);

        // 16 is the size of the PCM fmt chunk, and the audio format 1 below marks uncompressed
        // PCM.
        Byte[] subChunk1 = BitConverter.GetBytes(16);
        fileStream.Write(subChunk1, 0, 4);

        UInt16 one = 1;

        Byte[] audioFormat = BitConverter.GetBytes(one);
        fileStream.Write(audioFormat, 0, 2);

        // Only the first two bytes of the int are written, which hold its low 16 bits on a
        // little-endian machine.
        Byte[] numChannels = BitConverter.GetBytes(channels);
        fileStream.Write(numChannels, 0, 2);

        Byte[] sampleRate = BitConverter.GetBytes(hz);
        fileStream.Write(sampleRate, 0, 4);

        // Bytes per second; for example, 22050 Hz mono gives 44100.
        Byte[] byteRate = BitConverter.GetBytes(hz * channels * 2); // sampleRate * bytesPerSample*number of channels, here 44100*2*2
        fileStream.Write(byteRate, 0, 4);

        // Bytes per frame: two per channel.
        UInt16 blockAlign = (ushort)(channels * 2);
        fileStream.Write(BitConverter.GetBytes(blockAlign), 0, 2);

        UInt16 bps = 16;
        Byte[] bitsPerSample = BitConverter.GetBytes(bps);
        fileStream.Write(bitsPerSample, 0, 2);

        Byte[] datastring = System.Text.Encoding.UTF8.GetBytes("data");
        fileStream.Write(datastring, 0, 4);

        // Size of the sample data in bytes; 1000 stereo frames give 4000.
        Byte[] subChunk2 = BitConverter.GetBytes(samples * channels * 2);
        fileStream.Write(subChunk2, 0, 4);

    }
}
