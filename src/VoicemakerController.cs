using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The voice maker of the music select panel. Records the microphone for the selected voice type
/// (for at most the clip size its AudioDatabase entry gives), trims and normalizes the recording,
/// saves it as Voice/&lt;VoiceType&gt;.wav in the persistent data folder, marks the type as existing
/// in the save, tells the audio (onSavedVoice) and plays the recording back. The game then plays
/// the recording instead of the sound it stands for.
/// </summary>
public class VoicemakerController : MonoBehaviour
{
	public enum ActionType
	{
		Stop,
		Record,
		Play,
		Delete,
		NextVoice,
		PreviousVoice
	}

	public static Action<VoiceType> onSavedVoice = (type) => {};

	private const int frequency = 44100;

	public VoiceType[] voiceTypes = { VoiceType.Jump001, VoiceType.Jump002, VoiceType.Jump003, VoiceType.Jump004, VoiceType.BallBorn, VoiceType.BallKilled };
	public AudioSource audioSource;
	public HintController hintController;
	public VoiceMakerChangeButtonIcon changeButtonIcon;
	public Button playButton;
	public Button deleteButton;
	public int silencePercentage = 4;

	[HideInInspector]
	public int recordNumber;

	private VoiceType selectedType = VoiceType.Jump001;
	private int selectedIndex;
	private bool recording;
	private AudioClip recordClip;
	private Dictionary<VoiceType, AudioClip> voices = new Dictionary<VoiceType, AudioClip>();

	/// <summary>
	/// The voice types whose recording replaces the game's sound.
	/// </summary>
	public List<VoiceType> overrideVoices
	{
		get { return SaveManager.Instance.ExistsVoiceMakers; }
	}

	void Update()
	{
		if (recording && !Microphone.IsRecording(null))
		{
			PlayClip(SaveRecord());
		}
	}

	public void ButtonPressed(ActionType actionType)
	{
		switch (actionType)
		{
		case ActionType.Stop:
			Stop();
			break;
		case ActionType.Record:
			if (recording)
			{
				PlayClip(SaveRecord());
			}
			else
			{
				Stop();
				recordClip = Microphone.Start(null, false, Mathf.CeilToInt(AudioDatabase.Instance.GetAudioData(selectedType).clipSize), frequency);
				recording = true;
				RefreshGUI(true);
			}
			break;
		case ActionType.Play:
			Stop();
			StartCoroutine(PlayVoice(selectedType));
			break;
		case ActionType.Delete:
			Stop();
			File.Delete(VoicePath(selectedType));
			voices.Remove(selectedType);
			List<VoiceType> exists = SaveManager.Instance.ExistsVoiceMakers;
			exists.Remove(selectedType);
			SaveManager.Instance.ExistsVoiceMakers = exists;
			RefreshGUI(false);
			break;
		case ActionType.NextVoice:
			int next = (selectedIndex + 1) % voiceTypes.Length;
			ButtonChangeVoicemakerTypePressed(voiceTypes[next], next);
			break;
		case ActionType.PreviousVoice:
			int previous = (selectedIndex + voiceTypes.Length - 1) % voiceTypes.Length;
			ButtonChangeVoicemakerTypePressed(voiceTypes[previous], previous);
			break;
		}
	}

	/// <summary>
	/// Selects the voice type to record; index is its place in voiceTypes and its icon.
	/// </summary>
	public void ButtonChangeVoicemakerTypePressed(VoiceType type, int index)
	{
		Stop();
		selectedType = type;
		selectedIndex = index;
		changeButtonIcon.ChangeIcon(index);
		RefreshGUI(false);
	}

	public void RefreshGUI(bool isRecording)
	{
		bool exists = SaveManager.Instance.ExistsVoiceMakers.Contains(selectedType);
		hintController.ChangeState(isRecording ? HintController.State.RecordVoice :
		                           exists ? HintController.State.SelectExistsVoice : HintController.State.SelectEmptyVoice);
		playButton.interactable = exists && !isRecording;
		deleteButton.interactable = exists && !isRecording;
	}

	/// <summary>
	/// Ends a recording in progress (saving it) and the playback.
	/// </summary>
	private void Stop()
	{
		if (recording)
		{
			SaveRecord();
		}
		audioSource.Stop();
	}

	private AudioClip SaveRecord()
	{
		Microphone.End(null);
		recording = false;
		AudioClip voice = SavWav.Normalize(recordClip, silencePercentage);
		SavWav.Save(selectedType.ToString(), voice);
		voices[selectedType] = voice;
		List<VoiceType> exists = SaveManager.Instance.ExistsVoiceMakers;
		if (!exists.Contains(selectedType))
		{
			exists.Add(selectedType);
		}
		SaveManager.Instance.ExistsVoiceMakers = exists;
		recordNumber++;
		onSavedVoice(selectedType);
		RefreshGUI(false);
		return voice;
	}

	private IEnumerator PlayVoice(VoiceType type)
	{
		AudioClip clip;
		if (!voices.TryGetValue(type, out clip))
		{
			WWW www = new WWW("file://" + VoicePath(type));
			yield return www;
			clip = voices[type] = www.GetAudioClip(false, false, AudioType.WAV);
		}
		PlayClip(clip);
	}

	private void PlayClip(AudioClip clip)
	{
		audioSource.clip = clip;
		audioSource.volume = NativeAudioSource.GetGameSoundVolume();
		audioSource.Play();
	}

	private string VoicePath(VoiceType type)
	{
		return Application.persistentDataPath + "/Voice/" + type.ToString() + ".wav";
	}
}
