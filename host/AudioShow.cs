// The "audio" line of "show": every audio source playing now (music tracks, sounds, voices), with its
// volume, so what would be heard can be read; and the app's focus, lost and regained.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace Host
{
	public static class AudioShow
	{
		public static void Print(TextWriter output)
		{
			List<string> playing = new List<string>();
			foreach (AudioSource source in Object.FindObjectsOfType<AudioSource>())
			{
				if (source.isPlaying)
					playing.Add(source.name + " " + source.volume.ToString("0.##", CultureInfo.InvariantCulture));
			}
			output.WriteLine("audio: " + string.Join(", ", playing));
		}

		// "focus off" sends the app to the background as the device does, "focus on" brings it back.
		public static void Focus(bool focused, TextWriter output)
		{
			Engine.SetFocus(focused);
			Engine.Wait(0.1f);
			output.WriteLine("focus " + (focused ? "on" : "off"));
		}
	}
}
