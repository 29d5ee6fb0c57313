// The voice maker inside a music select panel, as the scene file would hold it: the controller with
// its playback source, one icon per voice type, the hint line it shares with the panel, and the
// buttons that tell it what to do (each a VoicemakerButtonPressed with its action); its debug part,
// shown in debug mode only; and its help popup.
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	static class VoiceMaker
	{
		public static VoicemakerController Build(MusicSelectGui music)
		{
			VoicemakerController voice = Ui.Add<VoicemakerController>(music.gameObject, "VoiceMaker");
			GameObject go = voice.gameObject;
			voice.audioSource = go.AddComponent<AudioSource>();
			voice.changeButtonIcon = Ui.Add<VoiceMakerChangeButtonIcon>(go, "VoiceIcons");
			voice.changeButtonIcon.icons = new Image[voice.voiceTypes.Length];
			for (int i = 0; i < voice.voiceTypes.Length; i++)
				voice.changeButtonIcon.icons[i] = Ui.Add<Image>(voice.changeButtonIcon.gameObject, voice.voiceTypes[i].ToString());
			music.hintController = voice.hintController = Ui.Add<HintController>(music.gameObject, "Hint");
			voice.hintController.hintText = Ui.Label(voice.hintController.gameObject, "HintText");
			music.voiceMakerRecordButton = Action(voice, "Record", VoicemakerController.ActionType.Record);
			voice.playButton = Action(voice, "PlayVoice", VoicemakerController.ActionType.Play);
			voice.deleteButton = Action(voice, "DeleteVoice", VoicemakerController.ActionType.Delete);
			Action(voice, "NextVoice", VoicemakerController.ActionType.NextVoice);
			Action(voice, "PreviousVoice", VoicemakerController.ActionType.PreviousVoice);
			Ui.Add<DebugVoiceMakerGui>(go, "DebugVoiceMaker");
			return voice;
		}

		// The help popup added to a scene's popup layer after its other popups.
		public static void AddInfoPopup(PanelManager popups, MusicSelectGui music)
		{
			VoicemakerInfoPopup info = InfoPopup(popups.canvas.gameObject, music);
			MenuScene.Add(popups, info);
		}

		// The voice maker's help: pages turned with previous and next, opened from the voice maker.
		public static VoicemakerInfoPopup InfoPopup(GameObject canvas, MusicSelectGui music)
		{
			VoicemakerInfoPopup info = Ui.Panel<VoicemakerInfoPopup>(canvas, "VoicemakerInfoPopup");
			GameObject go = info.gameObject;
			info.pages = new Text[] { Ui.Label(go, "Page1"), Ui.Label(go, "Page2") };
			info.pageNumber = Ui.Label(go, "PageNumber");
			info.previousButton = Ui.Button(go, "PreviousPage", info.ButtonPreviousPage);
			info.nextButton = Ui.Button(go, "NextPage", info.ButtonNextPage);
			Ui.Button(go, "Close", info.ButtonCloseCurrentPopup);
			Ui.Button(music.voicemakerController.gameObject, "VoiceMakerInfo", () => music.ButtonOpenPopup(info));
			return info;
		}

		static Button Action(VoicemakerController voice, string name, VoicemakerController.ActionType action)
		{
			Button button = Ui.Button(voice.gameObject, name, null);
			VoicemakerButtonPressed pressed = button.gameObject.AddComponent<VoicemakerButtonPressed>();
			pressed.voicemakerController = voice;
			pressed.actionType = action;
			return button;
		}
	}
}
