/*
 * Music selection panel: it lists every track from the config's music-select entries, plays a
 * sample of the highlighted one, and lets the player step through the list, buy locked tracks with
 * coins, open the voice maker and confirm a choice. OnOpened builds the list, finds the saved
 * track's index, starts its sample and calls RefreshGUI. The next and previous buttons wrap the
 * index and go through RefreshWithIndex, which restarts the sample and then refreshes. RefreshGUI
 * first runs CheckOwnedMusic, which sets lockedMusic, the buy-button animation and the hint state,
 * and then names and colours the deck and updates the coin count.
 */
using UnityEngine;
using System.Collections;
using SmartLocalization;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class MusicSelectGui : MenuPanel {

	/// <summary>
	/// These start as empty lambdas, so they can be invoked without a null check.
	/// </summary>
	public static System.Action onOpenedMusicSelectGUI = ()=>{};
	public static System.Action onWillCloseMusicSelectGUI = ()=>{};
	
	public DjDeck djDeck;
	public Animator voiceMakerAnimator;
	public Animator djDeckAnimator;
	public Text musicCostText;
	public Text coinsText;
	public VoicemakerController voicemakerController;	
	public HintController hintController;
	public MenuPanel coinPopup;
	public Button voiceMakerRecordButton;
	public Button nextButton;

	/// <summary>
	/// Index into allSelectableMusic, whose order follows musicSelectEntries.
	/// </summary>
	private int selectedMusicIndex = 0;
	private List<MusicType> allSelectableMusic = new List<MusicType>();
	private AudioEvents audioController;
	/// <summary>
	/// Set while an AnimatorCrossFade coroutine runs, so queued crossfades run one at a time.
	/// </summary>
	private bool crossFade = false;
	private bool lockedMusic = false;
	/// <summary>
	/// Tracks whether the buy button is shown, so its animator trigger fires only on a change.
	/// </summary>
	private bool activeBuyMusicButton = false;
	
	private void RefreshWithIndex(int selectedMusicIndex)
	{
		MusicType musicType = allSelectableMusic[selectedMusicIndex];
		audioController.player.StopAllMusic();
		audioController.player.Play(ConfigDatabase.Instance.GetMusic(musicType).sampleId, 1);
		RefreshGUI();
	}
	
	/// <summary>
	/// A track is locked when some entry for it has a positive cost and the save data does not own
	/// it. The first such entry supplies the shown cost. A track whose entries all cost 0 is never
	/// locked, owned or not.
	/// </summary>
	void CheckOwnedMusic()
	{
		bool beforeLocked = lockedMusic;
		lockedMusic = false;
		
		MusicType musicType = allSelectableMusic[selectedMusicIndex];
		
		foreach(ConfigDatabase.MusicSelectEntry item in ConfigDatabase.Instance.musicSelectEntries)
		{
			if(item.musicType == musicType && !SaveManager.Instance.HasMusic(musicType) && item.cost > 0)
			{
				ShowBuyMusicButtonAnimation(true);
				lockedMusic = true;
				musicCostText.text = item.cost.ToString();
				hintController.ChangeState(HintController.State.SelectLockedMusic);
				break;
			}
		}
		
		if(!lockedMusic)
		{
			hintController.ChangeState(HintController.State.SelectOwnedMusic);

			// The hide trigger is needed only when the previous track was locked or the button is
			// still marked as shown.
			if( beforeLocked || activeBuyMusicButton)
				ShowBuyMusicButtonAnimation(false);
		}
	}
	
	/*********  P R I V A T E *********/
	void RefreshGUI()
	{
		CheckOwnedMusic();

		// Owned tracks use the white colour type and locked tracks the orange one.
		Color textColor = !lockedMusic ? Database.Instance.GetColor(ColorType.ButtonVoiceMakerWhite) : 
										 Database.Instance.GetColor(ColorType.TextVoiceMakerOrange);

		MusicType musicType = allSelectableMusic[selectedMusicIndex];

		// IngameBeat stops the deck beat and light animations; every other track runs them.
		if(musicType == MusicType.IngameBeat)
			ShowDjDeckLightsAnimation(false);
		else ShowDjDeckLightsAnimation(true);

		djDeck.SelectMusic(ConfigDatabase.Instance.GetMusic(musicType).musicName, 
						   ConfigDatabase.Instance.GetMusic(musicType).spriteResourceName, 
						   textColor);
		RefreshCoins();
	}
	
	void RefreshCoins()
	{
		coinsText.text = SaveManager.Instance.GetTotalCollectedCoins().ToString();
	}
	
	void ShowBuyMusicButtonAnimation(bool show)
	{
		string trigger = "";
		if(show)
			trigger = "show buy button";
		else trigger = "hide buy button";
		
		if(activeBuyMusicButton != show)
			djDeckAnimator.SetTrigger(trigger);
		activeBuyMusicButton = show;
	}
	
	/// <summary>
	/// Both animations get their own coroutine. The crossFade flag makes the second wait for the
	/// first, so each gets its 0.2 second fade in turn.
	/// </summary>
	void ShowDjDeckLightsAnimation(bool show)
	{
		string[] animations;

		if(show)
			animations = new string[]{ "DJ Deck Beat", "DJ Deck Lights"};
		else animations = new string[]{"DJ Deck Stop", "DJ Deck Lights Stop"};

		for(int i = 0; i < animations.Length; i++)
			StartCoroutine(AnimatorCrossFade(animations[i], 0.2f));
	}
	
	IEnumerator AnimatorCrossFade(string animationName, float fadeTime = 0.01f)
	{
		//akkor várunk, ha az előző animációval léptünk be ebbe a fv-be és ezzel kezdődik
		//The purpose of waiting is to allow the animations to interpolate.
		while(crossFade)
		{
			yield return null;
		}

		//beállítjuk, hogy animáció folyamatban van
		crossFade = true;

		//várunk 1 képkockát
		yield return null;

		//CrossFade vezérlése
		djDeckAnimator.CrossFade(animationName, fadeTime);

		yield return new WaitForSeconds(fadeTime);
		
		//animációs állapot lezárva
		crossFade = false;
	}

	IEnumerator SelectRecordButton()
	{
		yield return new WaitForSeconds(0.25f);
		EventSystem.current.SetSelectedGameObject(voiceMakerRecordButton.gameObject);
	}
	
/*********  PU BLIC *********/

	public override void OnOpened(Hashtable data)
	{
		base.OnOpened(data);
		
		// Subscribed here and removed in OnWillClose, so each open attaches the handler once.
		MenuSystem.popupLayer.panelWillClose += PopupWillClose;
		
		crossFade = false;

		onOpenedMusicSelectGUI();
		
		// The game's audio controller is preferred; the menu's is used when no game controller
		// exists.
		if(GameController.Instance != null)
			audioController = GameController.Instance.audioController;
		else if(MenuController.Instance != null)
			audioController = MenuController.Instance.audioController;
		
		MusicType musicType = SaveManager.Instance.GetSelectedMusic();
		allSelectableMusic = new List<MusicType>(ConfigDatabase.Instance.musicSelectEntries.Length);
		selectedMusicIndex = 0;
		// If the saved track has no entry, the index stays 0 even though the saved track's sample
		// plays.
		for(int i = 0; i < ConfigDatabase.Instance.musicSelectEntries.Length; i++)
		{
			ConfigDatabase.MusicSelectEntry item = ConfigDatabase.Instance.musicSelectEntries[i];
			allSelectableMusic.Add(item.musicType);
			if(item.musicType == musicType)
				selectedMusicIndex = i;
		}
		
		// Reset so that the first locked track seen fires the show trigger.
		activeBuyMusicButton = false;
		audioController.player.Play(ConfigDatabase.Instance.GetMusic(musicType).sampleId, 1);

		hintController.ChangeState(HintController.State.Default);
		RefreshGUI();
	}

	public override void OnWillClose()
	{
		base.OnWillClose();
		
		MenuSystem.popupLayer.panelWillClose -= PopupWillClose;

		onWillCloseMusicSelectGUI();
	}

	/*********  B U T T O N FUNCTIONS *********/

	public void ButtonNextMusic()
	{
		selectedMusicIndex++;
		// Wraps forward: with four tracks, index 3 goes to 0.
		if(selectedMusicIndex >= allSelectableMusic.Count)
			selectedMusicIndex = 0;
		RefreshWithIndex(selectedMusicIndex);
	}
	
	public void ButtonPreviousMusic()
	{
		selectedMusicIndex--;
		// Wraps backward: with four tracks, index 0 goes to 3.
		if(selectedMusicIndex < 0)
			selectedMusicIndex = allSelectableMusic.Count - 1;
		RefreshWithIndex(selectedMusicIndex);
	}
	
	public void ButtonSelectMusicAndBack()
	{
		if(!voicemakerController.enabled)
			voicemakerController.enabled = true;

		//Kikapcsoljuk bárhova mentek is el
		audioController.player.StopAllMusic();
		// All music and voice maker playback stop before the panel is left.
		voicemakerController.ButtonPressed(VoicemakerController.ActionType.Stop);
		
		// An owned track is saved as the selection, through GameController when one exists. A
		// locked track is never applied: the index is moved back to the saved track, and that
		// track is re-applied instead.
		if(!lockedMusic)
		{
			//ugrunk es beallitjuk, mivel nem locked és egyeben sem vásárlunk
			if(GameController.Instance != null)
				GameController.Instance.SelectMusic(allSelectableMusic[selectedMusicIndex]);
			else SaveManager.Instance.SetSelectedMusic(allSelectableMusic[selectedMusicIndex]);

		}
		else
		{
			MusicType musicType = SaveManager.Instance.GetSelectedMusic();
			for(int i = 0; i < ConfigDatabase.Instance.musicSelectEntries.Length; i++)
			{
				ConfigDatabase.MusicSelectEntry item = ConfigDatabase.Instance.musicSelectEntries[i];
				if(item.musicType == musicType)
					selectedMusicIndex = i;
			}

			if(GameController.Instance != null)
				GameController.Instance.SelectMusic(allSelectableMusic[selectedMusicIndex]);
			else SaveManager.Instance.SetSelectedMusic(allSelectableMusic[selectedMusicIndex]);
			
		}

		if(PlatformChecker.PlatformType != PlatformTypes.Standalone)
		{
			Dictionary<string, string> flurryParams = new Dictionary<string, string>();

			if(voicemakerController.recordNumber > 0)
				flurryParams.Add("records", AnalyticsManager.RoundDown(voicemakerController.recordNumber, 5).ToString());
			
			if(voicemakerController.overrideVoices != null && voicemakerController.overrideVoices.Count > 0)
				flurryParams.Add("voices", voicemakerController.overrideVoices.Count.ToString());
		}

		// Returns the GUI layer to the panel shown before this one.
		MenuSystem.guiLayer.OpenPreviousPanel();
	}
	
	public void ButtonBuyMusic()
	{
		MusicType musicType = allSelectableMusic[selectedMusicIndex];
		
		int oldCollectedCoins = SaveManager.Instance.GetTotalCollectedCoins();
		int cost = ConfigDatabase.Instance.GetMusic(musicType).cost;
		
		// With 120 coins and a cost of 100, the player pays 100, owns the track, and RefreshGUI
		// now sees it unlocked and hides the buy button. With 40 coins and a cost of 100, the
		// popup opens with a difference of 60.
		if(oldCollectedCoins >= cost)
		{
			SaveManager.Instance.ReduceCoins(cost);
			
			SaveManager.Instance.AddOwnedMusic(musicType);
			
			RefreshGUI();
			
			// Selection moves to the next button because the buy button is being hidden.
			EventSystem.current.SetSelectedGameObject(nextButton.gameObject);

            PluginManager.Instance.Analytics.IncrementEvent(GooglePlayEvents.SongPurchased.ToString(), cost);
		}
		else
		{
			// The sample is stopped while the coin popup is open; PopupWillClose starts it again.
			audioController.player.StopAllMusic();
			
			int difference = Mathf.Abs(oldCollectedCoins - cost);
			Hashtable ht = new Hashtable();	
			ht.Add("difference", difference);
			MenuSystem.popupLayer.OpenPanel(coinPopup, ht, 0);
			
		}
	}
	
	/// <summary>
	/// Any popup closing on the popup layer restarts the current track's sample from the beginning.
	/// </summary>
	void PopupWillClose(MenuPanel panel)
	{
		MusicType musicType = allSelectableMusic[selectedMusicIndex];
		audioController.player.StopAllMusic();
		audioController.player.Play(ConfigDatabase.Instance.GetMusic(musicType).sampleId, 1);
		
	}

	public void StopSampleMusic()
	{
		MusicType musicType = allSelectableMusic[selectedMusicIndex];
		audioController.player.Stop(ConfigDatabase.Instance.GetMusic(musicType).sampleId);
	}
	
	public void ButtonShowVoiceMaker()
	{
		// Without record permission, an info popup with one OK button is shown instead, and button
		// 0 closes it.
		if(ApplicationPermissions.CheckPermission(PermissionType.RECORD_AUDIO))
		{
			voicemakerController.recordNumber = 0;

			MusicType musicType = allSelectableMusic[selectedMusicIndex];
			audioController.player.Stop(ConfigDatabase.Instance.GetMusic(musicType).sampleId);

			voiceMakerAnimator.SetTrigger("show");
			// The voice maker always opens on the Jump001 voice type at slot 0, with the record
			// count reset to zero.
			voicemakerController.ButtonChangeVoicemakerTypePressed(VoiceType.Jump001, 0);
			voicemakerController.RefreshGUI(false);
			
			if(PlatformChecker.PlatformType == PlatformTypes.Standalone)
			{
				// On standalone builds the record button is selected after a 0.25 second delay.
				StartCoroutine(SelectRecordButton());
			}
		}
		else
		{
			string message = LanguageManager.Instance.GetTextValue("Popup.Voicemaker.Message.2");
			string confirm = LanguageManager.Instance.GetTextValue("Popup.Generic.Ok");
			
			MenuSystem.ShowPopupMessage(MessagePopup.IconType.Info, message, 1, new Color[1]{Color.green}, new string[1]{confirm}, 
			                            (int button) => { if(button == 0) MenuSystem.popupLayer.CloseCurrent();  });
		}
	}
}
