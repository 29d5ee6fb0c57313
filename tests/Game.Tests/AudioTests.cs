/*
 * Drives the booted game through HostRun's text commands and checks sound by the last "audio:"
 * line of a screen dump, where sources appear as a name and a volume such as "Menu001 1". The
 * music tests cover the menu track's mute, its pause on focus loss and for More games, and the
 * in-game lane crossfade. Others check hint states, which preview sources remain, voice loading,
 * voice recording, and SavWav's normalizing and saving. The game tests call HostRun.Boot first and
 * then read state through the game's singletons.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace Game.Tests
{
	public class AudioTests
	{
		/// <summary>
		/// Takes the last matching line, so when the commands print several dumps only the latest
		/// counts; with no "audio:" line Last throws and the test fails.
		/// </summary>
		static string AudioLine(string output)
		{
			return output.Split('\n').Last(line => line.StartsWith("audio:")).Trim();
		}

		[Fact]
		public void MenuMusicPlaysAtTheMasterVolumeAndPausesForMoreGamesAndFocusLoss()
		{
			HostRun.Boot();
			Assert.Contains("Menu001 1", AudioLine(HostRun.Run("show")));

			// Turning Sound off in Options leaves the track listed at volume 0, and turning it
			// back on restores 1.
			Assert.Contains("Menu001 0", AudioLine(HostRun.Run("click Options", "click Sound", "show")));
			Assert.Contains("Menu001 1", AudioLine(HostRun.Run("click Sound", "click Back", "show")));

			// With focus lost the menu track drops out of the line entirely rather than showing
			// volume 0.
			Assert.DoesNotContain("Menu001", AudioLine(HostRun.Run("focus off", "show")));
			Assert.Contains("Menu001 1", AudioLine(HostRun.Run("focus on", "show")));
			Assert.DoesNotContain("Menu001", AudioLine(HostRun.Run("click MoreGames", "show")));
			Assert.Contains("Menu001 1", AudioLine(HostRun.Run("back", "show")));
		}

		[Fact]
		public void InGameOnlyTheBallsLaneIsHeardAndALaneChangeFadesOverOneBeat()
		{
			HostRun.Boot();
			// The selection is set before the editor level starts, so the run plays the three
			// Ingame lanes.
			SaveManager.Instance.SetSelectedMusic(MusicType.Ingame001);
			HostRun.Run("click Editor", "type SaveName pack1_2", "click TestLevel", "wait 2");
			Assert.Contains("Ingame001 1, Ingame002 0, Ingame003 0", AudioLine(HostRun.Run("click Play", "show")));

			// The spring takes the ball up into the medium lane.
			string fading = AudioLine(HostRun.Run("show"));
			// Steps one frame at a time until lane 1 leaves full volume, to catch a frame inside
			// the fade; the cap of 200 frames stops the loop if the lane never changes.
			for (int i = 0; fading.Contains("Ingame001 1,") && i < 200; i++)
				fading = AudioLine(HostRun.Run("frames 1", "show"));
			// Both lanes must show a fraction such as 0.4, which proves the change is a crossfade
			// and not a cut.
			Assert.Matches("Ingame001 0\\.\\d+, Ingame002 0\\.\\d+, Ingame003 0", fading);
			float beat = BeatController.Instance.Timeline.GetBeatLength();
			// The invariant culture keeps a dot in the number, so the wait command reads the beat
			// length the same on any machine.
			Assert.Contains("Ingame001 0, Ingame002 1, Ingame003 0", AudioLine(HostRun.Run("wait " + beat.ToString(System.Globalization.CultureInfo.InvariantCulture), "show")));
		}

		// A hint state that the config holds no hints for leaves the music select's hint as it is,
		// also as a hint controller's first state.
		[Fact]
		public void AHintStateWithoutHintsLeavesTheHintAsItIs()
		{
			HostRun.Boot();
			HostRun.Run("click Music");
			HintController hint = UnityEngine.Object.FindObjectOfType<HintController>();
			// The clone's first ChangeState call is None, the case the comment above describes.
			HintController first = UnityEngine.Object.Instantiate(hint, hint.transform.parent);
			first.ChangeState(HintController.State.None);
			Assert.Equal(hint.hintText.text, first.hintText.text);

			hint.ChangeState(HintController.State.Default);
			string shown = hint.hintText.text;
			hint.ChangeState(HintController.State.None);
			// Five seconds give any delayed hint change time to land before the text is compared.
			HostRun.Run("wait 5");
			Assert.Equal(shown, hint.hintText.text);
		}

		[Fact]
		public void MusicPreviewsKeepOnlyThePlayingAndThePausedMusicSources()
		{
			HostRun.Boot();
			HostRun.Run("click Music", "click NextMusic", "click PreviousMusic", "click NextMusic");
			// Only sources whose name is a MusicType count; after three preview steps just Menu001
			// and Sample01 remain, compared in sorted order.
			Assert.Equal(new[] { "Menu001", "Sample01" }, NativeSourceManager.Instance.GetComponentsInChildren<UnityEngine.AudioSource>(true)
				.Select(source => source.name).Where(name => Enum.IsDefined(typeof(MusicType), name)).OrderBy(name => name));
			Assert.Contains("Menu001 1", AudioLine(HostRun.Run("click SelectMusic", "wait 1", "show")));
		}

		[Fact]
		public void AVoiceCountsAsLoadedOnlyOnceItIsLoaded()
		{
			string folder = HostRun.Boot();
			Assert.False(NativeSourceManager.Instance.IsLoaded(VoiceType.BallBorn));
			NativeVoiceSource.Load("BallBorn", folder + "/Voice/", "BallBorn.wav");
			Assert.True(NativeSourceManager.Instance.IsLoaded(VoiceType.BallBorn));
		}

		[Fact]
		public void ARecordedVoiceIsAValidWavFileAndReplacesTheBirthAndDeathSoundsInTheNextRun()
		{
			string folder = HostRun.Boot();
			// Each PreviousVoice then Record pair records one voice, so two voice files are
			// written.
			HostRun.Run("click Editor", "type SaveName giu1_001", "click TestLevel", "wait 2", "click MusicSelect", "click VoiceMaker",
			            "click PreviousVoice", "click Record", "click PreviousVoice", "click Record", "wait 0.5");
			Assert.Contains("VoiceMaker 1", AudioLine(HostRun.Run("click PlayVoice", "show")));
			Assert.Equal(new[] { VoiceType.BallKilled, VoiceType.BallBorn }, SaveManager.Instance.ExistsVoiceMakers.OrderBy(v => v));

			byte[] wav = File.ReadAllBytes(Path.Combine(folder, "Voice", "BallKilled.wav"));
			Assert.Equal("RIFF", Encoding.ASCII.GetString(wav, 0, 4));
			Assert.Equal("WAVE", Encoding.ASCII.GetString(wav, 8, 4));
			// In the 44-byte WAV header, offset 34 holds bits per sample, offset 40 the data size
			// and 44 the first sample.
			Assert.Equal(16, BitConverter.ToInt16(wav, 34));
			Assert.Equal(wav.Length - 44, BitConverter.ToInt32(wav, 40));
			short[] samples = Enumerable.Range(0, (wav.Length - 44) / 2).Select(i => BitConverter.ToInt16(wav, 44 + 2 * i)).ToArray();
			// A peak of exactly 32767 shows the recording was scaled to full range before saving.
			Assert.Equal(32767, samples.Max());

			// Booting on the same folder makes the next run find the recorded voices.
			HostRun.Boot(folder);
			Assert.Contains("BallBorn", AudioLine(HostRun.Run("click Editor", "type SaveName giu1_001", "click TestLevel", "show")));
			Assert.Contains("BallKilled", AudioLine(HostRun.Run("wait 2", "click Play", "wait 2", "show")));
		}
	
		[Fact]
		public void NormalizingScalesByThePeakOfEitherSignAndLeavesSilenceSilent()
		{
			UnityEngine.AudioClip clip = UnityEngine.AudioClip.Create("voice", 3, 1, 44100, false);
			clip.SetData(new[] { 0.1f, -0.5f, 0.25f }, 0);

			float[] samples = new float[3];
			// The peak magnitude is 0.5, from the negative sample, so every sample doubles: 0.1 to
			// 0.2, -0.5 to -1 and 0.25 to 0.5.
			SavWav.Normalize(clip, 4).GetData(samples, 0);

			Assert.Equal(new[] { 0.2f, -1f, 0.5f }, samples);

			// A clip of zeros has a zero peak and must come back all zero.
			UnityEngine.AudioClip silent = SavWav.Normalize(UnityEngine.AudioClip.Create("voice", 3, 1, 44100, false), 4);
			samples = new float[silent.samples];
			silent.GetData(samples, 0);
			Assert.All(samples, sample => Assert.Equal(0f, sample));
		}

		[Fact]
		public void AStereoClipIsSavedWithBothChannelsOfEachFrame()
		{
			UnityEngine.AudioClip clip = UnityEngine.AudioClip.Create("voice", 5, 2, 44100, false);
			// Five frames of two channels, with sound only in frames 2 and 3.
			clip.SetData(new[] { 0f, 0f, 0.25f, -0.5f, 0.5f, 0.125f, 0f, 0f, 0f, 0f }, 0);
			string folder = HostRun.NewSaveFolder();

			SavWav.Save("stereo", clip, folder + "/");

			byte[] wav = File.ReadAllBytes(Path.Combine(folder, "stereo.wav"));
			// Offset 22 of the header holds the channel count.
			Assert.Equal(2, BitConverter.ToInt16(wav, 22));
			Assert.Equal(wav.Length - 44, BitConverter.ToInt32(wav, 40));
			short[] samples = Enumerable.Range(0, (wav.Length - 44) / 2).Select(i => BitConverter.ToInt16(wav, 44 + 2 * i)).ToArray();
			// The expected shorts show a scale by the 0.5 peak to full range with truncation (0.25
			// becomes 0.5 × 32767 = 16383.5, written 16383), and only three frames written: the
			// two silent frames at the end are not saved.
			Assert.Equal(new short[] { 0, 0, 16383, -32767, 32767, 8191 }, samples);
		}
	}
}
