using System.Collections.Generic;
using System;
using UnityEngine;

public class SaveManager : MonoBehaviour {

	/// <summary>
	/// Instance of the currently used save manager
	/// </summary>
	private static SaveManager instance = null;
	public static SaveManager Instance {
		get{ 
			
			if (object.ReferenceEquals(instance, null)) {
				instance = FindObjectOfType<SaveManager> ();
	
			}
			return instance;
		}
	}

	/// <summary>
	/// Database holding the save data
	/// </summary>
	private SaveDatabase saveDatabase;

	private bool syncronizing;
	public bool Syncronizing { get { return syncronizing; } }


	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// Stores the save database to work with
	/// </summary>
	public void Init(SaveDatabase saveDatabase, ConfigDatabase configDatabase)
	{
		this.saveDatabase = saveDatabase;
	}

	/// <summary>
	/// Syncronises the save game with the cloud
	/// </summary>
	public void Syncronize(Action<bool> result)
	{
		syncronizing = true;
		saveDatabase.Syncronize ((success) => {
			//Since we are syncronizing, we need to verify if the challenge is still valid now
			if(success)
			{
				DailyEventController.Instance.ClearOldDailyChallengeProgress();
				RegisterGameLaunch(DateTime.Now.ToBinary());
			}

			if(result != null)
			{
				result(success);
			}
			syncronizing = false;
		});

	}

	/// <summary>
	/// Gets the last unlocked level to handle current UI behaviour
	/// </summary>
	/// <returns></returns>
	public SaveData.LevelId GetLastUnlocked()
	{
		//Assume level 1 is unlocked
		SaveData.LevelId lastUnlocked = new SaveData.LevelId (0, 0);

		//Run through all levels and remember last unlocked one
		for(int i = 0; i < Database.Instance.levelPacks.Length; i++)
		{
			for(int l = 0; l < ConfigDatabase.Instance.stagesInPack; l++)
			{
				if(IsLevelUnlocked(i, l))
				{
					lastUnlocked.levelPack = i;
					lastUnlocked.levelNumber = l;
				}
			}
		}
	
		return lastUnlocked;

	}

	/// <summary>
	/// Gets the progress of a level
	/// </summary>
	/// <returns>The level progress.</returns>
	/// <param name="levelNumber">Level number.</param>
	public SaveData.LevelProgressSave GetLevelProgress(int levelPack, int levelNumber)
	{
		return saveDatabase.SaveData.GetProgressForLevel (levelPack, levelNumber);
					
	}

	/// <summary>
	/// Gets the daily challenge progress.
	/// </summary>
	/// <returns>The daily challenge progress.</returns>
	public SaveData.LevelProgressSave GetDailyChallengeProgress()
	{
		return saveDatabase.SaveData.DailyChallenge.progress;

	}

	/// <summary>
	/// Unlocks all levels
	/// </summary>
	public void UnlockAll()
	{
		saveDatabase.SaveData.player.unlockedAll = true;
		saveDatabase.Save ();
	}

	/// <summary>
	/// Query unlock all status
	/// </summary>
	public bool IsUnlockedAll()
	{
		return saveDatabase.SaveData.player.unlockedAll;
	}

	/// <summary>
	/// Gets the daily challenge difficulty
	/// </summary>
	/// <returns>The daily challenge difficulty.</returns>
	public DailyChallengeDifficulty GetDailyChallengeDifficulty()
	{
		return saveDatabase.SaveData.DailyChallenge.difficulty;
	}

	/// <summary>
	/// Gets the daily challenge best previous score per difficulty
	/// </summary>
	public int GetDailyChallengeRecordForDifficutly(DailyChallengeDifficulty difficulty)
	{
		return saveDatabase.SaveData.GetDailyChallangeRecordForDifficulty (difficulty).totalScore;
	}

	/// <summary>
	/// Sets the daily challenge difficulty
	/// </summary>
	/// <param name="difficulty">Difficulty.</param>
	public void SetDailyChallengeDifficulty(DailyChallengeDifficulty difficulty)
	{
		saveDatabase.SaveData.DailyChallenge.difficulty = difficulty;
		saveDatabase.Save ();
	}

	/// <summary>
	/// Gets the challenge percentage.
	/// </summary>
	/// <returns>The challenge percentage.</returns>
	public int GetDailyChallengePercentage()
	{
		return saveDatabase.SaveData.DailyChallenge.percent;
	}
	/// <summary>
	/// Gets the best overall progress percentage for a level
	/// </summary>
	public float GetBestPercentage(int levelPack, int levelNumber)
	{
		return saveDatabase.SaveData.GetProgressForLevel (levelPack, levelNumber).bestPercent;
	}

	/// <summary>
	/// Gets the challenge win streak.
	/// </summary>
	/// <returns>The challenge win streak.</returns>
	public int GetDailyChallengeWinStreak()
	{
		return saveDatabase.SaveData.DailyChallenge.winStreak;
	}

	/// <summary>
	/// Gets the collected stars for a level
	/// </summary>
	public int GetCollectedStarsForLevel(int levelPack, int levelNumber)
	{

		SaveData.LevelProgressSave progress = GetLevelProgress (levelPack, levelNumber);

		if (progress.percent >= 1.0f) {
			return 1;
		} else
			return 0;
	}

	/// <summary>
	/// Gets the last collected coins
	/// </summary>
	/// <returns>The last collected coins.</returns>
	public int GetLastCollectedCoins()
	{
		return saveDatabase.SaveData.Player.lastRecievedRewardCoin;
	}

	/// <summary>
	/// Sets the last collected coins
	/// </summary>
	public void SetLastCoins(int coin)
	{
		saveDatabase.SaveData.Player.lastRecievedRewardCoin = coin;
		saveDatabase.Save ();
	}

	/// <summary>
	/// Gets the number of play tries overall
	/// </summary>
	/// <returns>The play count.</returns>
	public int GetPlayCount()
	{
		return saveDatabase.SaveData.Player.playCount;
	}

	/// <summary>
	/// Gets the number of play tries overall
	/// </summary>
	public int GetPlayCountCalculated()
	{
		int tries = 0;

		for(int i = 0; i < Database.Instance.levelPacks.Length; i++)
		{
			for(int l = 0; l < Database.Instance.levelPacks[i].levelResources.Length; l++)
			{
		
				tries += Instance.GetLevelProgress (i, l).tries;
			}
		}


		return tries;

	}

	/// <summary>
	/// Gets the total collected stars.
	/// </summary>
	public int GetTotalCollectedStars()
	{
		int stars = 0;

		for(int i = 0; i < Database.Instance.levelPacks.Length; i++)
		{
			for(int l = 0; l < Database.Instance.levelPacks[i].levelResources.Length; l++)
			{
	
				stars += GetCollectedStarsForLevel (i, l);
			}
		}

		return stars;

	}


	/// <summary>
	/// Gets the total collected coins.
	/// </summary>
	public int GetTotalCollectedCoins()
	{
		return saveDatabase.SaveData.Player.coins;
	}

	public SaveData.LevelId GetLastPlayedStage()
	{
		return saveDatabase.SaveData.Player.lastPlayedStage;
	}

	public void SetLastPlayedStage(SaveData.LevelId levelId)
	{
		saveDatabase.SaveData.Player.lastPlayedStage = levelId;
		saveDatabase.Save ();
	}

	public void SetLastPlayedStage(int levelPack, int levelNumber)
	{
		saveDatabase.SaveData.Player.lastPlayedStage = new SaveData.LevelId(levelPack, levelNumber);
		saveDatabase.Save ();
	}

	public void AddCoinsOutsideOfStage(int amount)
	{
		saveDatabase.SaveData.Player.coins += amount;
		saveDatabase.Save ();
	}

	public void ReduceCoins(int amount)
	{
		saveDatabase.SaveData.Player.coins -= amount;
		saveDatabase.Save ();
		onReduceCoinsEvent ();
	}

	public static Action onReduceCoinsEvent = () => {
	};



	/// <summary>
	/// Checks a levels availablity based on the previous stage
	/// and the total amount of stars
	/// </summary>
	public bool IsLevelUnlocked(int levelPack, int levelNumber)
	{
		if (IsUnlockedAll ()) {
			return true;
		}

		//First level should always be unlocked
		if (levelPack == 0 && levelNumber == 0) {	
			return true;
		}

		if (levelNumber > 0) {
			return GetCollectedStarsForLevel (levelPack, levelNumber - 1) > 0;
		}

		//the first level of a level pack, check levelpack
		return IsLevelPackUnlocked(levelPack);


	}

	/// <summary>
	/// Queries if a level pack has been purchased
	/// </summary>
	public bool IsLevelPackPurchased(int levelPack)
	{
		return saveDatabase.SaveData.PurchasedPacks.Contains (levelPack);
	}


	/// <summary>
	/// Queries if the levelpack can be entered to play levels
	/// </summary>
	public bool IsLevelPackUnlocked(int levelPack)
	{
		//if the player bought, he reached the stage
		if (saveDatabase.SaveData.PurchasedPacks.Contains (levelPack)) {
			return true;
		}

		if (levelPack >= 0 && levelPack < ConfigDatabase.Instance.progressConfig.levelpackRequirements.Length) {
			if(levelPack == 0)
			{
				return true;
			}
			SaveData.LevelProgressSave progress = GetLevelProgress (levelPack-1, ConfigDatabase.Instance.stagesInPack-1);
			return progress.bestPercent == 1.0f;
		}
		return false;
	}

	public void PurchaseLevelPack(int levelPack)
	{
		if (!saveDatabase.SaveData.PurchasedPacks.Contains (levelPack)) {
			saveDatabase.SaveData.PurchasedPacks.Add (levelPack);
		}

		saveDatabase.Save ();
	}

	/// <summary>
	/// Increments the play count.
	/// </summary>
	public void IncrementPlayCount()
	{
		saveDatabase.SaveData.Player.playCount++;
		saveDatabase.Save ();
	}

	/// <summary>
	/// Increments the tries for a level
	/// </summary>
	public void IncrementNumberOfTries(int levelPackNumber, int levelNumber)
	{
		if (levelPackNumber < 0 || levelNumber < 0) {
			return;
		}

		SaveData.LevelProgressSave progress = saveDatabase.SaveData.GetProgressForLevel (levelPackNumber, levelNumber);

		progress.tries++;

	}

	public void IncrementDailyTries()
	{
		saveDatabase.SaveData.DailyChallenge.progress.tries++;
		saveDatabase.SaveData.DailyChallenge.totalTries++;
	}

	public SaveData.TutorialProgressSave GetTutorialProgress(int tutorialSection)
	{
		return saveDatabase.SaveData.GetTutorialProgress (tutorialSection);
	}

	public void IncrementTutorialTries(int tutorialSeciton)
	{
		saveDatabase.SaveData.GetTutorialProgress (tutorialSeciton).tries++;
	}

	public void GameEnded(int levelPackNumber, int levelNumber, PlayStats playStats, bool success)
	{
		if (levelPackNumber < 0 || levelNumber < 0) {
			return;
		}

		SaveData.LevelProgressSave progress = saveDatabase.SaveData.GetProgressForLevel (levelPackNumber, levelNumber);

		if (playStats.progress > progress.percent) {
			progress.percent = playStats.progress;
		}


		if (playStats.progress > progress.bestPercent) {
			progress.bestPercent = playStats.progress;
		}

		if (!progress.finished) {
			progress.finished = success;
		}

		//Check whether all coins of the level have been collected
		LinkedList<TileData> coints = GameController.Instance.levelController.level.data.ListPickups (0, GameController.Instance.levelController.level.data.tiles.GetLength(1), PickupType.Coin);

		int numberOfCoins = coints.Count;
		foreach (TileData tile in coints) {

			if (progress.pickedUpCoins.Contains (new SaveData.PositionForSave (tile.position))) {
				numberOfCoins--;
			}
		}

		if (numberOfCoins <= 0) {
			progress.allCoinsCollected = true;
		} else {
			progress.allCoinsCollected = false;
		}

		if (success && progress.pointsCollected < playStats.NumberOfPointsCollected) {
			progress.pointsCollected = playStats.NumberOfPointsCollected;
		}


		saveDatabase.Save ();
	
	}
	/// <summary>
	/// Daily challenge ended event.
	/// </summary>
	/// <param name="playStats">Play stats.</param>
	public void DailyChallengeEnded(PlayStats playStats, bool success)
	{
		//If it's first win of the day, increment winstreak and set time to today
		if (success && DailyEventController.DaysSincePreviousTime (saveDatabase.SaveData.DailyChallenge.lastWinTime) > 0) {
			saveDatabase.SaveData.DailyChallenge.lastWinTime = DateTime.Now.ToBinary ();
			saveDatabase.SaveData.DailyChallenge.winStreak++;
		}



		saveDatabase.Save ();
	}
	/// <summary>
	/// Tutorial ended event.
	/// </summary>
	/// <param name="playStats">Play stats.</param>
	public void TutorialEnded(int sectionNumber, PlayStats playStats, bool success)
	{
		SaveData.TutorialProgressSave progress = saveDatabase.SaveData.GetTutorialProgress (sectionNumber);
		if (!progress.finished) {
			progress.finished = success;
		}

		saveDatabase.Save ();
	}


	/// <summary>
	/// A coin has been collected.
	/// </summary>
	public void CoinCollected(int levelPackNumber, int levelNumber, Position position)
	{
		if (levelPackNumber < 0 || levelNumber < 0) {
			return;
		}

		SaveData.LevelProgressSave progress = saveDatabase.SaveData.GetProgressForLevel (levelPackNumber, levelNumber);
		progress.pickedUpCoins.Add (new SaveData.PositionForSave(position));

		saveDatabase.SaveData.Player.coins++;
	}

	public bool IsCoinCollected(int levelPackNumber, int levelNumber, Position position)
	{
		SaveData.LevelProgressSave progress = saveDatabase.SaveData.GetProgressForLevel (levelPackNumber, levelNumber);
		return progress.pickedUpCoins.Contains (new SaveData.PositionForSave(position));
	}

	/// <summary>
	/// A coin has been collected.
	/// </summary>
	public void DailyCoinCollected(Position position)
	{

		SaveData.LevelProgressSave progress = saveDatabase.SaveData.DailyChallenge.progress;
		progress.pickedUpCoins.Add (new SaveData.PositionForSave(position));

		saveDatabase.SaveData.Player.coins++;
	}

	public bool IsDailyCoinCollected(Position position)
	{
		SaveData.LevelProgressSave progress = saveDatabase.SaveData.DailyChallenge.progress;
		return progress.pickedUpCoins.Contains (new SaveData.PositionForSave(position));
	}

	/// <summary>
	/// Registers a game launch
	/// </summary>
	public void RegisterGameLaunch(long time)
	{
		saveDatabase.SaveData.DailyChallenge.lastLaunchTime = time;
		saveDatabase.Save ();
	}




	/// <summary>
	/// Gets the time of the last game launch
	/// </summary>
	/// <returns>The last game launch time.</returns>
	public long GetLastGameLaunchTime()
	{
		return saveDatabase.SaveData.DailyChallenge.lastLaunchTime;
	}

	/// <summary>
	/// Clears the daily challenge progress.
	/// </summary>
	public void ClearDailyChallengeProgress()
	{
		saveDatabase.SaveData.DailyChallenge.progress = new SaveData.LevelProgressSave ();
		saveDatabase.SaveData.DailyChallenge.percent = 0;
		saveDatabase.SaveData.DailyChallenge.difficulty = DailyChallengeDifficulty.Unselected;


		//Reset winstreak if it's more than one day
		//since last win
		int daysSince = DailyEventController.DaysSincePreviousTime (saveDatabase.SaveData.DailyChallenge.lastWinTime);
		if (daysSince > 1) {
			saveDatabase.SaveData.DailyChallenge.winStreak = 0;
		}


		saveDatabase.Save ();
	}

	/// <summary>
	/// Ball has been killed in the daily challenge.
	/// </summary>
	public void BallKilledOnDaily(DailyChallengeDifficulty difficulty, Position position, int percent)
	{
		//only record stats if it's actually further
		if (saveDatabase.SaveData.DailyChallenge.progress.lastDeathPosition.index < position.index) {

			int difference = Mathf.Abs (percent - saveDatabase.SaveData.DailyChallenge.percent);
			saveDatabase.SaveData.GetDailyChallangeRecordForDifficulty (difficulty).totalScore += difference;

			saveDatabase.SaveData.DailyChallenge.percent = percent;
			saveDatabase.SaveData.DailyChallenge.progress.lastDeathPosition = new SaveData.PositionForSave (position);

			//Record Progress per difficulty lane
			int difficultyLane = (int)LaneCalculator.GetDifficultyForHeight (position.height, ConfigDatabase.Instance.levelConfig);

			Dictionary<int, Position> progress = GetDailyChallengeProgress ().recordsPerLane;

			if (progress != null && progress.ContainsKey (difficultyLane)) {
				//Set the position if position is further then previous one
				if (progress [difficultyLane].index < position.index)
					progress [difficultyLane] = position;
			}


			Logger.Log ("Daily Challenge score increment: " + difference + " total: " + saveDatabase.SaveData.GetDailyChallangeRecordForDifficulty (difficulty).totalScore);
			saveDatabase.Save ();
		}
	}

	/// <summary>
	/// Ball has been killed.
	/// </summary>
	public void BallKilled(int levelPackNumber, int levelNumber, Position position)
	{
		SaveData.LevelProgressSave progress = saveDatabase.SaveData.GetProgressForLevel (levelPackNumber, levelNumber);
		progress.lastDeathPosition = new SaveData.PositionForSave (position);

		//Record Progress per difficulty lane
		int difficultyLane = (int)LaneCalculator.GetDifficultyForHeight(position.height, ConfigDatabase.Instance.levelConfig);

		Dictionary<int, Position> progressForLevel = GetLevelProgress(levelPackNumber, levelNumber).recordsPerLane;

		if (progressForLevel != null && progressForLevel.ContainsKey (difficultyLane)) {

			//Set the position if position is further then previous one
			if (progressForLevel [difficultyLane].index < position.index)
				progressForLevel [difficultyLane] = position;
		}


		saveDatabase.Save ();
	}

	/// <summary>
	/// Clears all progress.
	/// </summary>
	public void ResetAllProgress()
	{
		saveDatabase.CreateEmptySaveOnDisk();

	}


	/// <summary>
	/// Changes the language.
	/// </summary>
	public void ChangeLanguage(string languageCode)
	{
		saveDatabase.SaveData.Settings.language = languageCode;
		saveDatabase.Save ();
	}

	/// <summary>
	/// Gets the language code
	/// </summary>
	public string GetLanguageCode(string defaultLanguage = "en")
	{
		if (saveDatabase.SaveData.Settings.language == string.Empty) {
			return defaultLanguage;
		}

		return saveDatabase.SaveData.Settings.language;
	}

	/// <summary>
	/// Is the tutorial completed?
	/// </summary>
	public bool IsTutorialCompleted()
	{
		return saveDatabase.SaveData.Player.tutorialCompleted;
	}

	/// <summary>
	/// Registers the tutorial as completed
	/// </summary>
	public void RegisterTutorialCompleted()
	{

		saveDatabase.SaveData.Player.tutorialCompleted = true;
		saveDatabase.Save ();
	}

	/// <summary>
	/// Gets the number of the actual tutorial section
	/// </summary>
	public int GetCurrentTutorialSection(int firstSection, int lastSection)
	{
		//Run through all sections and stop at the first unfinished one
		int currentSection = firstSection;

		while (currentSection <= lastSection) {
			if (!saveDatabase.SaveData.GetTutorialProgress (currentSection).finished) {
				break;
			}

			currentSection++;
		}

		return currentSection;

	}

	/// <summary>
	/// Gets the used character.
	/// </summary>
	/// <returns>The used character.</returns>
	public CharacterId GetUsedCharacter()
	{
		return saveDatabase.SaveData.Player.selectedCharacter;
	}

	/// <summary>
	/// Sets the used character.
	/// </summary>
	/// <param name="character">Character.</param>
	public void SetUsedCharacter(CharacterId character)
	{
		saveDatabase.SaveData.Player.selectedCharacter = character;
		saveDatabase.Save ();
	}

	/// <summary>
	/// Checks if one of the owned Characters has a specific character
	/// </summary>
	/// <returns><c>true</c>, if owned character was hased, <c>false</c> otherwise.</returns>
	/// <param name="character">Character.</param>
	public bool HasOwnedCharacter(CharacterId character)
	{
		if (character == CharacterId.Blob)
		{
			//The Default character is owned by default
			return true;
		}

		foreach(SaveData.CharacterSave cher in saveDatabase.SaveData.OwnedCharacters)
		{
			if(cher.character == character)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Adds an owned character to the list
	/// </summary>
	/// <param name="character">Character.</param>
	public void AddOwnedCharacter(CharacterId character)
	{
		if (!HasOwnedCharacter (character)) {
			saveDatabase.SaveData.OwnedCharacters.Add (new SaveData.CharacterSave (character));
			AchievementController.CheckForCharacterAcquisitionAchievements (true);

			saveDatabase.Save ();
		}
	}

	/// <summary>
	/// Gets all owned character.
	/// </summary>
	/// <returns>The all owned character.</returns>
	public List<CharacterId> GetAllOwnedCharacters()
	{
		List<CharacterId> characters = new List<CharacterId> ();
		foreach (SaveData.CharacterSave character in saveDatabase.SaveData.OwnedCharacters) {
			characters.Add (character.character);

		}
		return characters;
	}

	/// <summary>
	/// Gets all owned music.
	/// </summary>
	/// <returns>The owned music.</returns>
	public List<MusicType> GetOwnedMusicList()
	{
		List<MusicType> music = new List<MusicType> ();
		foreach (SaveData.MusicSave musicSave in saveDatabase.SaveData.OwnedMusicList) {
			music.Add (musicSave.type);

		}
		return music;
	}

	/// <summary>
	/// Adds an owned music to the list
	/// </summary>
	/// <param name="type">Music.</param>
	public void AddOwnedMusic(MusicType type)
	{
		saveDatabase.SaveData.OwnedMusicList.Add (new SaveData.MusicSave (type));
		saveDatabase.Save ();
	}

	/// <summary>
	/// Queries if music is owned
	/// </summary>
	/// <param name="type">Music.</param>
	public bool HasMusic(MusicType type)
	{
		foreach (SaveData.MusicSave music in saveDatabase.SaveData.OwnedMusicList) {
			if (music.type == type) {
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Adds an owned music to the list
	/// </summary>
	/// <param name="type">Music.</param>
	public void SetOwnedMusic(MusicType type)
	{
		saveDatabase.SaveData.OwnedMusicList.Add (new SaveData.MusicSave (type));
		saveDatabase.Save ();
	}

	/// <summary>
	/// Query the suppress it setting
	/// </summary>
	/// <returns><c>true</c>, if rate it was suppresed, <c>false</c> otherwise.</returns>
	public bool IsRateItSuppressed()
	{
		return saveDatabase.SaveData.Player.rateItSuppressed;
	}
	/// <summary>
	/// Set the rate it state
	/// </summary>
	/// <param name="suppressed">If set to <c>true</c> All rate it dialogs will be ignored.</param>
	public void SetRateItSuppressed(bool suppressed)
	{
		saveDatabase.SaveData.Player.rateItSuppressed = suppressed;
		saveDatabase.Save ();
	}

	/// <summary>
	/// Query the remove ads setting
	/// </summary>
	public bool IsRemoveAdsPurchased()
	{
		return saveDatabase.SaveData.Player.removeAdsPurchased;
	}
	/// <summary>
	/// Set the remove ads setting.
	/// </summary>
	/// <param name="purchased">If set to <c>true</c> no more ads will be shown.</param>
	public void SetRemoveAdsPurchased(bool purchased)
	{
		saveDatabase.SaveData.Player.removeAdsPurchased = purchased;
		saveDatabase.Save ();
	}

	/// <summary>
	/// Query the remove ads setting bonus
	/// </summary>
	public bool IsBonusRemoveAdsGiven()
	{
		return saveDatabase.SaveData.Player.removeAdsGiven;
	}
	/// <summary>
	/// Set the remove ads setting bonus.
	/// </summary>
	/// <param name="purchased">If set to <c>true</c> the bonus has been given.</param>
	public void SetBonusRemoveAdsGiven(bool purchased)
	{
		saveDatabase.SaveData.Player.removeAdsGiven = purchased;
		saveDatabase.Save ();
	}

	/// <summary>
	/// Query the checkpoints for free
	/// </summary>
	public bool IsFreeCheckpointsGranted()
	{
		return saveDatabase.SaveData.Player.freeCheckpointsPurchased;
	}
	/// <summary>
	/// Set checkpoints privileges
	/// </summary>
	/// <param name="granted">If set to <c>true</c> checkpoints are free.</param>
	public void SetFreeCheckpoints(bool granted)
	{
		saveDatabase.SaveData.Player.freeCheckpointsPurchased = granted;
		saveDatabase.Save ();
	}
	/// <summary>
	/// Query the AllCharacter purchase
	/// </summary>
	public bool IsUnlockAllCharacter()
	{
		return saveDatabase.SaveData.Player.unlockedAllCharacter;
	}
	/// <summary>
	/// Set Allcharacter privileges
	/// </summary>
	/// <param name="granted">If set to <c>true</c> Unlock All Character.</param>
	public void SetUnlockAllCharacter(bool granted)
	{
		saveDatabase.SaveData.Player.unlockedAllCharacter = granted;
		saveDatabase.Save ();
	}
	/// <summary>
	/// Query the Character 9-12 purchase
	/// </summary>
	public bool IsUnlockCharacter12()
	{
		return saveDatabase.SaveData.Player.unlockedCharacter12;
	}
	/// <summary>
	/// Set Character 12 privileges
	/// </summary>
	/// <param name="granted">If set to <c>true</c> Unlock Chracter 12.</param>
	public void SetUnlockCharacter12(bool granted)
	{
		saveDatabase.SaveData.Player.unlockedCharacter12 = granted;
		saveDatabase.Save ();
	}

	/// <summary>
	/// Query the IsPermanentShield purchase
	/// </summary>
	public bool IsPermanentShield()
	{
		return saveDatabase.SaveData.Player.permanentShield;
	}
	/// <summary>
	/// Set IsPermanentShield privileges
	/// </summary>
	/// <param name="granted">If set to <c>true</c> the shield is permanent.</param>
	public void SetPermanentShield(bool granted)
	{
		saveDatabase.SaveData.Player.permanentShield = granted;
		saveDatabase.Save ();
	}

	/// <summary>
	/// Query the receipt checked
	/// </summary>
	public bool IsReceiptChecked()
	{
		return saveDatabase.SaveData.Player.receiptChecked;
	}
	/// <summary>
	/// Set the receipt checked state
	/// </summary>
	/// <param name="check">If set to <c>true</c> the receipt has been checked.</param>
	public void SetReceiptChecked(bool check)
	{
		saveDatabase.SaveData.Player.receiptChecked = check;
		saveDatabase.Save ();
	}


	//=== ACHIEVEMENT TRACKING ===

	public void IncrementJumpCount(int amount)
	{
		saveDatabase.SaveData.Player.jumpCount += amount;
		saveDatabase.Save ();
	}
	public int GetJumpCount()
	{
		return saveDatabase.SaveData.Player.jumpCount;
	}


	public void IncrementDieBySpikesCount()
	{
		saveDatabase.SaveData.Player.dieBySpikesCount ++;
		saveDatabase.Save ();
	}
	public int GetDieBySpikesCount()
	{
		return saveDatabase.SaveData.Player.dieBySpikesCount;
	}

	public void IncrementJumpOverSpikesCount(int amount)
	{
		saveDatabase.SaveData.Player.jumpOverSpikesCount += amount;
		saveDatabase.Save ();
	}
	public int GetJumpOverSpikesCount()
	{
		return saveDatabase.SaveData.Player.jumpOverSpikesCount;
	}

	public void IncrementJumpUpCount(int amount)
	{
		saveDatabase.SaveData.Player.jumpUpCount += amount;
		saveDatabase.Save ();
	}
	public int GetJumpUpCount()
	{
		return saveDatabase.SaveData.Player.jumpUpCount;
	}


	/// <summary>
	/// Forces the save
	/// </summary>
	public void Save()
	{
		saveDatabase.Save ();
	}

	public List<VoiceType> ExistsVoiceMakers {
		get {
			if (saveDatabase.SaveData.VoiceMakerSettingsSave.existsVoiceType == null) {
				saveDatabase.SaveData.VoiceMakerSettingsSave.existsVoiceType = new List<VoiceType> ();
			}
			return saveDatabase.SaveData.VoiceMakerSettingsSave.existsVoiceType;
		}
		set {
			saveDatabase.SaveData.VoiceMakerSettingsSave.existsVoiceType = value;
			saveDatabase.Save ();
		}
	}

	public Action<NativeAudioType> onChangeVolumeEvent = (a) => {}; 

	public float MasterVolume {
		get {
			return saveDatabase.SaveData.Settings.masterVolume;
		}

		set {
			saveDatabase.SaveData.Settings.masterVolume = value;
			onChangeVolumeEvent (NativeAudioType.Master);
			saveDatabase.Save ();
		}
	}
	public float MusicVolume {
		get {
			return saveDatabase.SaveData.Settings.musicVolume;
		}

		set {
			saveDatabase.SaveData.Settings.musicVolume = value;
			onChangeVolumeEvent (NativeAudioType.Music);
			saveDatabase.Save ();
		}
	}

	public float SoundVolume {
		get {
			return saveDatabase.SaveData.Settings.soundVolume;
		}

		set {
			saveDatabase.SaveData.Settings.soundVolume = value;
			onChangeVolumeEvent (NativeAudioType.Sound);
			saveDatabase.Save ();
		}
	}

	public bool TapIndicator {
		get {
			return saveDatabase.SaveData.Settings.tapIndicator;
		}
		set {
			saveDatabase.SaveData.Settings.tapIndicator = value;
			saveDatabase.Save ();
		}
	}

	public CloudSaveAutoSync AutoSync {
		get {
			return saveDatabase.SaveData.Settings.autoSync;
		}
		set {
			saveDatabase.SaveData.Settings.autoSync = value;
			saveDatabase.Save ();
		}
	}


	/// <summary>
	/// Gets the quality settings.
	/// </summary>
	/// <returns>The quality settings.</returns>
	public QualitySettingsData GetQualitySettings()
	{

		return saveDatabase.SaveData.qualitySettings;
	}
	/// <summary>
	/// Sets the quality settings.
	/// </summary>
	/// <param name="settings">Settings.</param>
	public void SetQualitySettings(QualitySettingsData settings)
	{

		saveDatabase.SaveData.qualitySettings = settings;
		saveDatabase.Save ();
	}

	/// <summary>
	/// Gets the selected music.
	/// </summary>
	/// <returns>The selected music.</returns>
	public MusicType GetSelectedMusic()
	{
		CharacterId character = GetUsedCharacter ();
		CharacterConfig ball = Database.Instance.GetBallPrefab (character);
		if (ball.zodiac)
			return MusicType.Ingame051;
		else if (GameController.Instance != null && GameController.Instance.IsDailyChallenge) {
			return MusicType.Ingame061;
		} else
			return saveDatabase.SaveData.selectedMusic.music;
	}

	/// <summary>
	/// Sets the selected music.
	/// </summary>
	/// <param name="music">Music.</param>
	public void SetSelectedMusic(MusicType music)
	{
		saveDatabase.SaveData.SelectedMusic.music = music;
		saveDatabase.Save ();
	}

}
