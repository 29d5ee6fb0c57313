/*
 * Drives the game's sound effects, music and recorded voices by answering events raised across
 * menus, the character vending machine, results screens, ads and gameplay. Start subscribes to
 * static events and preloads a fixed set of sounds, and OnDestroy removes the same subscriptions.
 * InitializeMenuAudio and InitializeGameAudio are called from outside to switch audio sets; the
 * game path then runs OnGameInitialized, which loads music, voices and character sounds in
 * coroutines spaced over time. Several flags (endGame, successEndGame, laneChange, gameStarted)
 * carry state between handlers, and a recorded voice replaces a sound effect wherever one exists
 * for it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class AudioEvents : MonoBehaviour
{
	public AudioDatabase audioDatabasePrefab;
	public NativeSourceManager player;

	public CharacterSoundsManager characterSoundsManager;

	[HideInInspector]
	public AudioDatabase audioDatabase;

	/// <summary>
	/// First of the three in-game tracks. Set by InitializeGameAudio and OnChangeIngameMusicType,
	/// and expanded to three tracks by GetIngameMusicType.
	/// </summary>
	private MusicType ingameEasyMusic = MusicType.Ingame001;

	/// <summary>
	/// True from OnGameEnded until the next OnGameInitialized; while true, lane changes no longer
	/// change music or play the jump-up sound.
	/// </summary>
	private bool endGame;

	private bool successEndGame;

	/// <summary>
	/// Set when the two-argument OnLaneChange plays the jump-up sound; OnBallAction then swallows
	/// the next SpringNow sound and clears it. The one-argument OnLaneChange also clears it, so
	/// whether it survives depends on the order the two lane events arrive.
	/// </summary>
	private bool laneChange;

	/// <summary>
	/// Becomes true 0.1 seconds after the game starts and false when it ends, gating checkpoint
	/// sounds.
	/// </summary>
	private bool gameStarted;

	private List<VoiceType> jumpVoiceList;

	private void Start()
	{
		Initialize();
	}

	private void OnDestroy()
	{
		Release();
	}

	private void Initialize()
	{
		if (audioDatabasePrefab != null)
		{
			audioDatabase = UnityEngine.Object.Instantiate<AudioDatabase>(audioDatabasePrefab);
			audioDatabase.transform.parent = base.transform;
		}
		// The sound pool starts with 3 channels here; InitializeMenuAudio recreates it with the
		// same count after unloading.
		player.Initialize(3, NativeAudioType.Sound);
		player.Load(SoundType.Game_StartAnim_01, true);
		player.Load(SoundType.Game_EndAnim_01, true);
		player.Load(SoundType.Game_Blob_Reveal_01, true);
		player.Load(SoundType.Game_Jumped_Up, true);
		player.Load(SoundType.GUI_Reveal, false);
		player.Load(SoundType.GUI_Tap, false);
		player.Load(SoundType.Game_VendingMachine_Rolling, true);
		player.Load(SoundType.Game_VendingMachine_Win, true);
		player.Load(SoundType.Game_Checkpoint, true);
		player.Load(SoundType.Game_Coins, true);
		player.Load(SoundType.Firework_01, false);
		player.Load(SoundType.Firework_02, false);
		player.Load(SoundType.Firework_03, false);
		player.Load(SoundType.Firework_04, false);
		// Static events, so every subscription here has a matching removal in Release.
		MenuPanel.OnOpenedEventForSound += OnOpenedPanel;
		MenuPanel.OnClosedEvent += OnClosedMenuPanel;
		ButtonController.onPlayClickSoundEvent += OnButtonClick;
		NativeAudioSource.onEndFadeIn += OnEndFadeIn;
		CharacterSelectGui.onSkipAnimations += OnSkipAnimations;
		CharacterSelectGui.onStartMachineCreateCharacter += OnStartMachineCreateCharacter;
		CharacterSelectGui.onStartMachineDestroyCharacter += OnStartMachineDestroyCharacter;
		CharacterSelectGui.onCreatedCharacter += OnCreatedCharacter;
		SlotmachineGui.onVendingMachineRolling += OnVendingMachineRolling;
		SlotmachineGui.onVendingMachineEnd += OnVendingMachineEnd;
		ResultsGui.onLightUpStarsEvent += OnLightUpStarsEvent;
		ResultsGui.onCoinAnimationFinishedEvent += OnCoinAnimationFinishedEvent;
		SaveManager.onReduceCoinsEvent += OnReduceCoinsEvent;
		VoicemakerController.onSavedVoice += OnSavedVoice;
		StartMachineAnimationController.onFortyogas += OnFortyogas;
		MusicSelectGui.onOpenedMusicSelectGUI += OnOpenedMusicSelectGUI;
		MusicSelectGui.onWillCloseMusicSelectGUI += OnWillCloseMusicSelectGUI;
		AdvertManager.onInterstitalOpened += OnInterstitalOpened;
		AdvertManager.onVideoAdOpened += OnVideoAdOpened;
	}

	private void Release()
	{
		MenuPanel.OnOpenedEventForSound -= OnOpenedPanel;
		MenuPanel.OnClosedEvent -= OnClosedMenuPanel;
		ButtonController.onPlayClickSoundEvent -= OnButtonClick;
		NativeAudioSource.onEndFadeIn -= OnEndFadeIn;
		CharacterSelectGui.onSkipAnimations -= OnSkipAnimations;
		CharacterSelectGui.onStartMachineCreateCharacter -= OnStartMachineCreateCharacter;
		CharacterSelectGui.onStartMachineDestroyCharacter -= OnStartMachineDestroyCharacter;
		CharacterSelectGui.onCreatedCharacter -= OnCreatedCharacter;
		SlotmachineGui.onVendingMachineRolling -= OnVendingMachineRolling;
		SlotmachineGui.onVendingMachineEnd -= OnVendingMachineEnd;
		ResultsGui.onLightUpStarsEvent -= OnLightUpStarsEvent;
		ResultsGui.onCoinAnimationFinishedEvent -= OnCoinAnimationFinishedEvent;
		SaveManager.onReduceCoinsEvent -= OnReduceCoinsEvent;
		VoicemakerController.onSavedVoice -= OnSavedVoice;
		StartMachineAnimationController.onFortyogas -= OnFortyogas;
		MusicSelectGui.onOpenedMusicSelectGUI -= OnOpenedMusicSelectGUI;
		MusicSelectGui.onWillCloseMusicSelectGUI -= OnWillCloseMusicSelectGUI;
		AdvertManager.onInterstitalOpened -= OnInterstitalOpened;
		AdvertManager.onVideoAdOpened -= OnVideoAdOpened;
	}

	public void InitializeMenuAudio()
	{
		// All three audio types are unloaded before re-creating the music and sound pools; the
		// voice pool is re-created later by LoadAllVoice.
		player.UnloadAll(NativeAudioType.Music);
		player.UnloadAll(NativeAudioType.Sound);
		player.UnloadAll(NativeAudioType.Voice);
		player.Initialize(4, NativeAudioType.Music);
		player.Initialize(3, NativeAudioType.Sound);
		player.Load(new MusicType[] { MusicType.Menu001 }, false);
		player.Play(MusicType.Menu001, 1, false, false);
		ZalderexMoreGames.MoreGamesPanelController.Instance.showPanelEvent += OnShowMoreGames;
		ZalderexMoreGames.MoreGamesPanelController.Instance.hidePanelEvent += OnHideMoreGames;
	}

	/// <summary>
	/// Subscribes to the running GameController and its ball and level controllers, so it has to be
	/// called once GameController.Instance exists and before its initialized event fires.
	/// </summary>
	public void InitializeGameAudio(MusicType selectedMusic)
	{
		GameController.Instance.onGameStarted += OnGameStarted;
		GameController.Instance.onCheckpoint += OnCheckpoint;
		GameController.Instance.onGameEnded += OnGameEnded;
		GameController.Instance.onInitialized += OnGameInitialized;
		GameController.Instance.ballController.onBallAction += OnBallAction;
		GameController.Instance.onBallAppeared += OnBallAppeared;
		GameController.Instance.onPickup += OnPickUp;
		GameController.Instance.levelController.onGlassTileCrackEvent += OnGlassTileCrack;
		GameController.Instance.ballController.onGlassTileBreakEvent += OnGlassTileBreak;
		GameController.Instance.onMusicSelected += OnChangeIngameMusicType;
		// Assigned with = rather than +=, so any earlier handler on this delegate is replaced.
		Firework.onExplode = new Action(OnFireworkExplode);
		ingameEasyMusic = selectedMusic;
		// Music fades, such as the lane-track fades in OnLaneChange, last one beat of the current
		// timeline.
		player.musicFadeTime = BeatController.Instance.Timeline.GetBeatLength();
	}

	/// <summary>
	/// Mutes all sound and music while an interstitial is shown and unmutes when it closes;
	/// OnVideoAdOpened does the same for video ads.
	/// </summary>
	private void OnInterstitalOpened(bool opened)
	{
		if (opened)
		{
			player.MuteAllSoundAndMusic(true);
		}
		else
		{
			player.MuteAllSoundAndMusic(false);
		}
	}

	private void OnVideoAdOpened(bool opened)
	{
		if (opened)
		{
			player.MuteAllSoundAndMusic(true);
		}
		else
		{
			player.MuteAllSoundAndMusic(false);
		}
	}

	private void OnEndFadeIn()
	{
	}

	private void OnOpenedPanel(int buttonAnimatonNumber, float buttonAnimatonDelay, bool buttonAnimationFirst)
	{
		// Unity's overloaded equality reports a destroyed component as null, so this stops
		// StartCoroutine from running on a destroyed object.
		if (this != null)
		{
			StartCoroutine(StartOpenedPanelSounds(buttonAnimatonNumber, buttonAnimatonDelay, buttonAnimationFirst));
		}
	}

	private void OnClosedMenuPanel()
	{
	}

	/// <summary>
	/// Waits one frame, then plays one reveal sound per animated button. With count 3, delay 0.1
	/// and buttonAnimationFirst false, the sounds fall at about 0.1, 0.2 and 0.3 seconds after that
	/// frame; with it true they fall at 0, 0.1 and 0.2.
	/// </summary>
	private IEnumerator StartOpenedPanelSounds(int buttonAnimatonNumber, float buttonAnimatonDelay, bool buttonAnimationFirst)
	{
		yield return null;
		for (int i = 0; i < buttonAnimatonNumber; i++)
		{
			if (buttonAnimationFirst)
			{
				player.Play(SoundType.GUI_Reveal, false, 4f);
				yield return new WaitForSeconds(buttonAnimatonDelay);
			}
			else
			{
				yield return new WaitForSeconds(buttonAnimatonDelay);
				player.Play(SoundType.GUI_Reveal, false, 4f);
			}
		}
	}

	private void OnFireworkExplode()
	{
		// The integer Random.Range excludes its upper bound, so this picks 1 to 4 with equal
		// chance and one of the four fireworks always plays.
		switch (UnityEngine.Random.Range(1, 5))
		{
		case 1:
			player.Play(SoundType.Firework_01, false, 4f);
			break;
		case 2:
			player.Play(SoundType.Firework_02, false, 4f);
			break;
		case 3:
			player.Play(SoundType.Firework_03, false, 4f);
			break;
		case 4:
			player.Play(SoundType.Firework_04, false, 4f);
			break;
		}
	}

	private void OnVendingMachineRolling()
	{
		player.Play(SoundType.Game_VendingMachine_Rolling, true, 4f);
	}

	private void OnVendingMachineEnd()
	{
		player.Play(SoundType.Game_VendingMachine_Win, true, 4f);
	}

	private void OnStartMachineCreateCharacter()
	{
	}

	private void OnStartMachineDestroyCharacter()
	{
	}

	/// <summary>
	/// Plays the new character's reveal sound and cuts off the start and end animation sounds.
	/// </summary>
	private void OnCreatedCharacter(CharacterId characterId)
	{
		PlayPitchedRevealSound(characterId);
		OnSkipAnimations();
	}

	private void PlayPitchedRevealSound(CharacterId characterId)
	{
		float pitchIn = 1f;
		// Asks for the character's Reveal sound and its pitch, then plays it through
		// PlaySoundOrVoice so a recorded voice can take its place.
		SoundType? soundType = characterSoundsManager.GetSoundType(characterId, new BallAction(BallActionType.Reveal, 0), out pitchIn, SoundPlayMode.Normal);
		PlaySoundOrVoice(soundType.Value, false, pitchIn);
	}

	private void OnSkipAnimations()
	{
		player.Stop(SoundType.Game_StartAnim_01);
		player.Stop(SoundType.Game_EndAnim_01);
	}

	private void OnButtonClick(SoundType type)
	{
		if (type != SoundType.None)
		{
			player.Play(type, false, 4f);
		}
	}

	private void OnReduceCoinsEvent()
	{
		player.Play(SoundType.Game_Coins, false, 4f);
	}

	private void OnHideMoreGames()
	{
		player.Resume(MusicType.Menu001);
	}

	private void OnShowMoreGames()
	{
		player.Pause(MusicType.Menu001);
	}

	private void OnOpenedMusicSelectGUI()
	{
		player.Pause(MusicType.Menu001);
	}

	private void OnSavedVoice(VoiceType type)
	{
		// Unloads the voice just saved and loads it again under both flag values, so the new
		// recording replaces the old one in memory.
		player.Unload(type);
		player.Load(type, true);
		player.Load(type, false);
	}

	private void OnWillCloseMusicSelectGUI()
	{
		// Stops any music started inside the music select screen, returns to the menu track and
		// reloads every voice from scratch.
		player.StopAllMusic();
		player.Resume(MusicType.Menu001);
		StartCoroutine(LoadAllVoice(true));
	}

	/// <summary>
	/// Runs when a game is set up: clears the end state, syncs the voice list with files on disk,
	/// hooks lane and shield events, and loads the music for this run. The three coroutines then
	/// load voices, load character and game sounds, and play the start-machine sound.
	/// </summary>
	private void OnGameInitialized()
	{
		endGame = false;
		CheckVoiceFiles();
		GameController.Instance.ballController.onLaneChangeFromTo += OnLaneChange;
		GameController.Instance.ballController.onLaneChange += OnLaneChange;
		GameController.Instance.onGameWillExit += OnGameWillExit;
		GameController.Instance.onShieldUsed += OnShieldUsed;
		// Tutorials with 100 or 140 BPM get their own tracks; any other tempo rebuilds the music
		// pool and uses Ingame031.
		if (GameController.Instance.IsTutorial)
		{
			if (GameController.Instance.tutorialData.bpm == 100f)
			{
				player.Load(MusicType.Tutorial100, true, true);
			}
			else if (GameController.Instance.tutorialData.bpm == 140f)
			{
				player.Load(MusicType.Tutorial140, true, true);
			}
			else
			{
				player.Initialize(4, NativeAudioType.Music);
				player.Load(MusicType.Ingame031, true, false);
			}
		}
		else
		{
			// Outside the tutorial only the first track of the set is loaded here, and only when
			// the audio database has data for it; any exception is logged and the game goes on
			// without loading music.
			MusicType[] types;
			GetIngameMusicType(out types);
			try
			{
				if (AudioDatabase.Instance.GetAudioData(types[0]) != null)
				{
					player.Initialize(4, NativeAudioType.Music);
					player.Load(new MusicType[] { types[0] }, true);
				}
			}
			catch (Exception ex)
			{
				Logger.LogException(ex);
			}
		}
		StartCoroutine(LoadAllVoice(false));
		StartCoroutine(LoadAllCharacterAndGameSound());
		StartCoroutine(PlayStartMachineSound());
		GameController.Instance.ballController.ball.onBallBlink += OnBallBlinkInResults;
	}

	private void OnShieldUsed()
	{
		player.Play(SoundType.Shield_break, true, 4f);
	}

	/// <summary>
	/// Loads the used character's sounds, then a fixed list of game sounds, waiting 0.15 seconds
	/// after each load so the work is spread over time instead of landing in one frame.
	/// </summary>
	private IEnumerator LoadAllCharacterAndGameSound()
	{
		float time = 0.15f;
		foreach (SoundType item in characterSoundsManager.GetAllSoundForCharacter(SaveManager.Instance.GetUsedCharacter()))
		{
			player.Load(item, true);
			yield return new WaitForSeconds(time);
		}
		yield return new WaitForSeconds(time);
		player.Load(SoundType.Game_Jumped_Up, true);
		yield return new WaitForSeconds(time);
		player.Load(SoundType.SuccessEnd, true);
		yield return new WaitForSeconds(time);
		player.Load(SoundType.Game_Die_01, true);
		yield return new WaitForSeconds(time);
		player.Load(SoundType.GUI_Blink_01, true);
		yield return new WaitForSeconds(time);
		player.Load(SoundType.Game_PickUp_Coin_01, true);
		yield return new WaitForSeconds(time);
		player.Load(SoundType.Game_Pickup_Star_01, true);
		yield return new WaitForSeconds(time);
		player.Load(SoundType.ResultsStars_01, true);
		yield return new WaitForSeconds(time);
		player.Load(SoundType.ResultsStars_02, true);
		yield return new WaitForSeconds(time);
		player.Load(SoundType.ResultsStars_03, true);
		yield return new WaitForSeconds(time);
		player.Load(SoundType.Game_Bubbles_01, true);
		yield return new WaitForSeconds(time);
		player.Load(SoundType.Game_Glass_Platform_01, true);
		yield return new WaitForSeconds(time);
		player.Load(SoundType.Game_Glass_Platform_Smash_01, true);
	}

	/// <summary>
	/// Plays the blink sound only on the results of a failed run, and never while the slot machine
	/// panel is open.
	/// </summary>
	private void OnBallBlinkInResults()
	{
		if (endGame && !successEndGame && !IsActiveSlotMachinePanel())
		{
			player.Play(SoundType.GUI_Blink_01, true, 4f);
		}
	}

	/// <summary>
	/// Plays the start-machine sound, or its recorded voice, half a second after setup, and skips
	/// it when the game was restarted.
	/// </summary>
	private IEnumerator PlayStartMachineSound()
	{
		yield return new WaitForSeconds(0.5f);
		if (!GameController.Instance.IsRestarted)
		{
			PlaySoundOrVoice(SoundType.Game_StartAnim_01);
		}
	}

	private void OnGameStarted()
	{
		if (GameController.Instance.IsTutorial)
		{
			if (GameController.Instance.tutorialData.bpm == 100f)
			{
				player.Play(MusicType.Tutorial100, 0, false, true);
			}
			else if (GameController.Instance.tutorialData.bpm == 140f)
			{
				player.Play(MusicType.Tutorial140, 0, false, true);
			}
			else
			{
				player.Play(MusicType.Ingame031, 0, false, true);
			}
		}
		else
		{
			// Picks which of the three tracks is heard from the difficulty at the ball's current
			// height.
			Position position = GameController.Instance.ballController.ball.GetPosition();
			LaneType difficultyForHeight = LaneCalculator.GetDifficultyForHeight(position.height, ConfigDatabase.Instance.levelConfig);
			MusicType[] types;
			GetIngameMusicType(out types);
			// A single-track selection plays one track; otherwise all three start together. The
			// third argument is false only for the track matching the difficulty: for Medium, the
			// easy and hard tracks get true and the medium track gets false. Bonus shares the
			// third track.
			if (types[0] == types[1] && types[1] == types[2])
			{
				player.Play(types[0], 0, false, true);
			}
			else
			{
				player.Play(types[0], 0, difficultyForHeight != LaneType.Easy, true);
				player.Play(types[1], 1, difficultyForHeight != LaneType.Medium, true);
				player.Play(types[2], 2, difficultyForHeight != LaneType.Hard && difficultyForHeight != LaneType.Bonus, true);
			}
		}
		// The start sound, or the voice that replaced it, ends when play begins.
		StopSoundOrVoice(SoundType.Game_StartAnim_01);
		StartCoroutine(StartSlowGameEvent());
	}

	private void OnGameWillExit()
	{
		player.Stop(SoundType.Game_StartAnim_01);
	}

	private IEnumerator StartSlowGameEvent()
	{
		yield return new WaitForSeconds(0.1f);
		gameStarted = true;
	}

	private void OnCheckpoint(TileData tile)
	{
		// Checkpoints reached in the first 0.1 seconds after start are silent.
		if (gameStarted)
		{
			player.Play(SoundType.Game_Checkpoint, true, 4f);
		}
	}

	private void OnBallAction(BallAction action)
	{
		// A spring that follows a lane jump-up has already made a sound in OnLaneChange, so its
		// character sound is skipped once.
		if (action.action == BallActionType.SpringNow && laneChange)
		{
			laneChange = false;
			return;
		}
		float pitch;
		// The character sound manager may return no sound for an action, in which case nothing
		// plays.
		SoundType? soundType = characterSoundsManager.GetSoundType(SaveManager.Instance.GetUsedCharacter(), action, out pitch, SoundPlayMode.Normal);
		if (soundType.HasValue)
		{
			player.Play(soundType, true, pitch);
		}
	}

	private void OnBallAppeared(CharacterId characterId)
	{
		player.Stop(SoundType.Game_StartAnim_01);
		PlayPitchedRevealSound(characterId);
	}

	private void OnGlassTileCrack()
	{
		player.Play(SoundType.Game_Glass_Platform_01, true, 4f);
	}

	private void OnGlassTileBreak(float delay)
	{
		StartCoroutine(StartGlassTileBreakSound(delay));
	}

	private IEnumerator StartGlassTileBreakSound(float delay)
	{
		yield return new WaitForSeconds(delay);
		player.Play(SoundType.Game_Glass_Platform_Smash_01, true, 4f);
	}

	private void OnPickUp(TileData data)
	{
		if (data.pickupData.type == PickupType.Point)
		{
			player.Play(SoundType.Game_Pickup_Star_01, true, 4f);
		}
		else if (data.pickupData.type == PickupType.Coin)
		{
			player.Play(SoundType.Game_PickUp_Coin_01, true, 4f);
		}
	}

	/// <summary>
	/// Fades in the track of the destination lane; Hard and Bonus share the third track.
	/// Single-track selections return early without touching laneChange.
	/// </summary>
	private void OnLaneChange(LaneType to)
	{
		if (!endGame)
		{
			MusicType[] types;
			GetIngameMusicType(out types);
			if (types[0] == types[1] && types[1] == types[2])
			{
				return;
			}
			laneChange = false;
			switch (to)
			{
			case LaneType.Easy:
				player.FadeIn(types[0]);
				break;
			case LaneType.Medium:
				player.FadeIn(types[1]);
				break;
			case LaneType.Hard:
				player.FadeIn(types[2]);
				break;
			case LaneType.Bonus:
				player.FadeIn(types[2]);
				break;
			}
		}
	}

	/// <summary>
	/// Plays the jump-up sound only when moving one lane up: Easy to Medium, Medium to Hard, or
	/// Hard to Bonus. Any other move, including every move into Easy, plays nothing and leaves
	/// laneChange as it was.
	/// </summary>
	private void OnLaneChange(LaneType from, LaneType to)
	{
		if (endGame)
		{
			return;
		}
		switch (to)
		{
		case LaneType.Easy:
		default:
			return;
		case LaneType.Medium:
			if (from == LaneType.Easy)
			{
				laneChange = true;
				player.Play(SoundType.Game_Jumped_Up, true, 4f);
			}
			break;
		case LaneType.Hard:
			if (from == LaneType.Medium)
			{
				laneChange = true;
				player.Play(SoundType.Game_Jumped_Up, true, 4f);
			}
			break;
		case LaneType.Bonus:
			if (from == LaneType.Hard)
			{
				laneChange = true;
				player.Play(SoundType.Game_Jumped_Up, true, 4f);
			}
			break;
		}
	}

	private void OnGameEnded(bool success)
	{
		// Flags are set before any sound so later lane, blink and checkpoint handlers see the run
		// as ended.
		gameStarted = false;
		endGame = true;
		successEndGame = success;
		player.StopAllMusic();
		if (success)
		{
			// On success, characters whose ball prefab is marked zodiac get their own end
			// animation sound; a failure plays the die sound, or its recorded voice.
			if (Database.Instance.GetBallPrefab(SaveManager.Instance.GetUsedCharacter()).zodiac)
			{
				player.Play(SoundType.Game_EndAnim_asia, true, 4f);
			}
			else
			{
				player.Play(SoundType.Game_EndAnim_01, true, 4f);
			}
		}
		else
		{
			PlaySoundOrVoice(SoundType.Game_Die_01);
		}
	}

	private void OnFortyogas()
	{
		if (!IsActiveSlotMachinePanel())
		{
			player.Play(SoundType.Game_Bubbles_01, true, 4f);
		}
	}

	private void OnLightUpStarsEvent(int starIndex)
	{
		// Star indexes 0 and 1 have their own sounds; 2 and any other value use the third.
		switch (starIndex)
		{
		case 0:
			player.Play(SoundType.ResultsStars_01, true, 4f);
			break;
		case 1:
			player.Play(SoundType.ResultsStars_02, true, 4f);
			break;
		case 2:
		default:
			player.Play(SoundType.ResultsStars_03, true, 4f);
			break;
		}
	}

	private void OnCoinAnimationFinishedEvent(int amount)
	{
		StartCoroutine(CoinsUp(amount));
	}

	private void OnChangeIngameMusicType(MusicType type)
	{
		// The selection is stored even in a tutorial, but music is reloaded only outside one.
		ingameEasyMusic = type;
		if (GameController.Instance.IsTutorial)
		{
			return;
		}
		MusicType[] types;
		GetIngameMusicType(out types);
		try
		{
			if (AudioDatabase.Instance.GetAudioData(types[0]) != null)
			{
				player.UnloadAll(NativeAudioType.Music);
				player.Initialize(4, NativeAudioType.Music);
				player.Load(new MusicType[] { types[0] }, true);
			}
		}
		catch (Exception ex)
		{
			Logger.LogException(ex);
		}
	}

	/// <summary>
	/// Plays one short coin clip per five coins, with at least one for any nonzero amount. For 12
	/// coins, 12 / 5 gives 2 clips; for 3 coins, 1 clip; for 0, none. Each clip plays for 0.2
	/// seconds and is then stopped.
	/// </summary>
	private IEnumerator CoinsUp(int amount)
	{
		int coinClipCount = 0;
		if (amount == 0)
		{
			yield return null;
		}
		else if (amount < 5)
		{
			coinClipCount = 1;
		}
		else
		{
			coinClipCount = amount / 5;
		}
		yield return null;
		for (int i = 0; i < coinClipCount; i++)
		{
			player.Play(SoundType.Game_PickUp_Coin_01, true, 4f);
			yield return new WaitForSeconds(0.2f);
			player.Stop(SoundType.Game_PickUp_Coin_01);
		}
	}

	/// <summary>
	/// Expands the selected track into three lane tracks. The four listed types fill all three
	/// slots with the same track, which callers treat as single-track; any other type uses itself
	/// and the next two enum values, so it has to be followed by its medium and hard variants in
	/// the enum.
	/// </summary>
	private void GetIngameMusicType(out MusicType[] types)
	{
		types = new MusicType[3];
		try
		{
			if (ingameEasyMusic == MusicType.Ingame031 || ingameEasyMusic == MusicType.IngameBeat || ingameEasyMusic == MusicType.Ingame051 || ingameEasyMusic == MusicType.Ingame061)
			{
				types[0] = ingameEasyMusic;
				types[1] = ingameEasyMusic;
				types[2] = ingameEasyMusic;
			}
			else
			{
				types[0] = ingameEasyMusic;
				types[1] = ingameEasyMusic + 1;
				types[2] = ingameEasyMusic + 2;
			}
		}
		catch (Exception ex)
		{
			types[0] = MusicType.Ingame001;
			types[1] = MusicType.Ingame002;
			types[2] = MusicType.Ingame003;
			Logger.LogException(ex);
		}
	}

	private bool IsActiveSlotMachinePanel()
	{
		if (GameGuiController.Instance == null)
		{
			return false;
		}
		bool result = false;
		try
		{
			// Any failure along this chain, such as no panel being open, is logged as a warning
			// and counts as no slot machine panel.
			result = GameGuiController.Instance.gameGuiPanelManager.CurrentlyOpen.gameObject.name.Contains("Slotmachine");
		}
		catch (Exception ex)
		{
			Logger.LogWarning(ex);
		}
		return result;
	}

	/// <summary>
	/// Plays the recorded voice tied to this sound when one exists, at the voice entry's random
	/// pitch; otherwise plays the sound at pitchIn.
	/// </summary>
	private void PlaySoundOrVoice(SoundType type, bool nativesound = true, float pitchIn = 4f)
	{
		float pitch = 0f;
		VoiceType? equalsVoice = GetEqualsVoice(type, out pitch);
		if (equalsVoice.HasValue && ExistsVoice(equalsVoice.Value))
		{
			player.Play(equalsVoice, nativesound, pitch);
		}
		else
		{
			player.Play(type, nativesound, pitchIn);
		}
	}

	private void StopSoundOrVoice(SoundType type)
	{
		float pitch = 0f;
		VoiceType? equalsVoice = GetEqualsVoice(type, out pitch);
		// The voice is stopped only while it is playing; otherwise the plain sound is stopped.
		if (equalsVoice.HasValue && ExistsVoice(equalsVoice.Value) && player.IsPlaying(equalsVoice.Value))
		{
			player.Stop(equalsVoice.Value);
		}
		else
		{
			player.Stop(type);
		}
	}

	private bool ExistsVoice(VoiceType type)
	{
		return SaveManager.Instance.ExistsVoiceMakers.Contains(type);
	}

	/// <summary>
	/// Syncs the saved voice list with the files under persistentDataPath/Voice, each named after
	/// its VoiceType with a .wav extension: a listed voice with no file is dropped and an unlisted
	/// file is added.
	/// </summary>
	private void CheckVoiceFiles()
	{
		string path = Application.persistentDataPath + "/Voice/";
		foreach (VoiceType value in Enum.GetValues(typeof(VoiceType)))
		{
			string fileName = value + ".wav";
			if (!File.Exists(path + fileName) && ExistsVoice(value))
			{
				// Repeats Remove until it reports false, so every copy of the entry goes.
				while (SaveManager.Instance.ExistsVoiceMakers.Remove(value))
				{
				}
			}
			else if (File.Exists(path + fileName) && !ExistsVoice(value))
			{
				SaveManager.Instance.ExistsVoiceMakers.Add(value);
			}
		}
	}

	/// <summary>
	/// Uses the first voice entry whose equivalent sound matches. When that voice has been
	/// recorded, pitch is a random value between the entry's minPitch and maxPitch; otherwise pitch
	/// is 4 and the result is null.
	/// </summary>
	private VoiceType? GetEqualsVoice(SoundType soundType, out float pitch)
	{
		VoiceType? voiceType = null;
		foreach (AudioDatabase.VoiceEntry voiceEntrty in AudioDatabase.Instance.voiceEntrties)
		{
			if (voiceEntrty.eqvivalentSoundType == soundType)
			{
				voiceType = voiceEntrty.type;
				break;
			}
		}
		if (voiceType.HasValue)
		{
			foreach (VoiceType existsVoiceMaker in SaveManager.Instance.ExistsVoiceMakers)
			{
				if (existsVoiceMaker == voiceType.Value && voiceType.HasValue)
				{
					AudioDatabase.VoiceEntry audioData = AudioDatabase.Instance.GetAudioData(existsVoiceMaker);
					pitch = UnityEngine.Random.Range(audioData.minPitch, audioData.maxPitch);
					return voiceType;
				}
			}
		}
		pitch = 4f;
		return null;
	}

	/// <summary>
	/// With reloaded true, existing voices are unloaded first. Only recorded voices are loaded,
	/// 0.15 seconds apart; voices whose enum name contains "Jump" go into jumpVoiceList and load
	/// with the flag set to true, and the rest load with it set to false.
	/// </summary>
	private IEnumerator LoadAllVoice(bool reloaded = false)
	{
		if (reloaded)
		{
			player.UnloadAll(NativeAudioType.Voice);
		}
		player.Initialize(2, NativeAudioType.Voice);
		jumpVoiceList = new List<VoiceType>();
		foreach (VoiceType value in Enum.GetValues(typeof(VoiceType)))
		{
			if (ExistsVoice(value))
			{
				if (value.ToString().Contains("Jump"))
				{
					jumpVoiceList.Add(value);
					player.Load(value, true);
				}
				else
				{
					player.Load(value, false);
				}
				yield return new WaitForSeconds(0.15f);
			}
		}
		yield return null;
	}
}
