/*
 * Defines the persistent game state that FullSerializer stores: settings, player data, owned
 * items, per-level progress keyed by pack and level, and daily-challenge and tutorial state.
 * Fields can be null after construction or deserialization. The capitalized properties and the
 * get-or-create methods therefore build missing parts on first access and store them back in the
 * field. CreateEmpty fills the core parts for a fresh game, and the copy constructor builds a
 * separate object graph by calling each nested type's copy constructor. Several nested types use
 * short fsProperty names as their stored keys.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using FullSerializer;

/// <summary>
/// The argument is the version string FullSerializer associates with this model through fsObject.
/// </summary>
[fsObject("1")]
public class SaveData
{
	#region Serialized Settings
	public SettingsSave settings;
    #endregion
    public QualitySettingsData qualitySettings;
    #region Serialized Player
    public PlayerSave player;
    #endregion
    public VoiceMakerSave voiceMakerSettingsSave;
	public List<MusicSave> ownedMusicList;
	public SelectedMusicSave selectedMusic;
	public StatsSave stats;
	/// <summary>
	/// Read through OwnedCharacters, a null list becomes a list that already holds Blob.
	/// </summary>
	public List<CharacterSave> ownedCharacters;
	public List<int> purchasedPacks;
	/// <summary>
	/// LevelId is a struct with field-wise equality, so a freshly built LevelId with the same pack
	/// and number finds an existing entry.
	/// </summary>
	public Dictionary<LevelId, LevelProgressSave> progress;
	public DailyChallengeSave dailyChallenge;
	public Dictionary<DailyChallengeDifficulty, DailyChallengeRecord> dailyChallengeRecords;
    public Dictionary<int, TutorialProgressSave> tutorialProgress;

    #region Properties
    public SaveData() { }
	/// <summary>
	/// Most parts are read through the lazy properties, which create missing parts on the source as
	/// a side effect. qualitySettings is read directly and stays null when the source's is null.
	/// Every list, dictionary and nested save object is rebuilt through copy constructors, so
	/// changing the copy's containers leaves the source's unchanged.
	/// </summary>
	public SaveData(SaveData other)
	{
		settings = new SettingsSave(other.Settings);
        qualitySettings = other.qualitySettings == null ? null : new QualitySettingsData(other.qualitySettings);
        player = new PlayerSave(other.Player);
        voiceMakerSettingsSave = new VoiceMakerSave(other.VoiceMakerSettingsSave);
        ownedMusicList = new List<MusicSave>();
        for (int i = 0; i < other.OwnedMusicList.Count; i++)
        {
            ownedMusicList.Add(new MusicSave(other.OwnedMusicList[i]));
        }
        selectedMusic = new SelectedMusicSave(other.SelectedMusic);
		stats = new StatsSave(other.Stats);
        ownedCharacters = new List<CharacterSave>();
        for (int i = 0; i < other.OwnedCharacters.Count; i++)
        {
            ownedCharacters.Add(new CharacterSave(other.ownedCharacters[i]));
        }
        purchasedPacks = new List<int>(other.PurchasedPacks);
        progress = new Dictionary<LevelId, LevelProgressSave>();
        foreach (var pair in other.progress)
        {
            progress.Add(new LevelId(pair.Key), new LevelProgressSave(pair.Value));
        }
        dailyChallenge = new DailyChallengeSave(other.DailyChallenge);
        dailyChallengeRecords = new Dictionary<DailyChallengeDifficulty, DailyChallengeRecord>();
        foreach (var pair in other.DailyChallengeRecords)
        {
            // DailyChallengeRecords here returns the dictionary assigned just above.
            DailyChallengeRecords.Add(pair.Key, new DailyChallengeRecord(other.DailyChallengeRecords[pair.Key]));
        }
        tutorialProgress = new Dictionary<int, TutorialProgressSave>();
        foreach (var pair in other.TutorialProgress)
		{
			TutorialProgress.Add(pair.Key, new TutorialProgressSave(other.TutorialProgress[pair.Key]));
		}
	}

	/// <summary>
	/// Every property in this region follows the same pattern: a null field is replaced with a
	/// fresh default instance, stored and returned. Callers always get a non-null value, and later
	/// reads return the same object.
	/// </summary>
	public SettingsSave Settings
	{
		get
		{
			if (settings == null)
			{
				settings = new SettingsSave();
			}
			return settings;
		}
	}

	public PlayerSave Player
	{
		get
		{
			if (player == null)
			{
				player = new PlayerSave();
			}
			return player;
		}
	}

    /// <summary>
    /// Also replaces a null existsVoiceType list on an existing object, which the copy constructor
    /// of VoiceMakerSave relies on.
    /// </summary>
    public VoiceMakerSave VoiceMakerSettingsSave
    {
        get
        {
            if (voiceMakerSettingsSave == null)
            {
                voiceMakerSettingsSave = new VoiceMakerSave();
            }
            if (voiceMakerSettingsSave.existsVoiceType == null)
            {
                voiceMakerSettingsSave.existsVoiceType = new List<VoiceType>();
            }

            return voiceMakerSettingsSave;
        }
    }

    public List<MusicSave> OwnedMusicList
	{
		get
		{
			if (ownedMusicList == null)
			{
				ownedMusicList = new List<MusicSave>();
			}
			return ownedMusicList;
		}
	}

	public SelectedMusicSave SelectedMusic
	{
		get
		{
			if (selectedMusic == null)
			{
				selectedMusic = new SelectedMusicSave();
			}
			return selectedMusic;
		}
	}

	public StatsSave Stats
	{
		get	
		{
			if (stats == null)
			{
				stats = new StatsSave();
            }
			return stats;
		}
	}

    /// <summary>
    /// Unlike the other defaults, this one is not empty: it starts with Blob, which is also the
    /// default selectedCharacter in PlayerSave.
    /// </summary>
    public List<CharacterSave> OwnedCharacters
	{
		get
		{
			if (ownedCharacters == null)
			{
				ownedCharacters = new List<CharacterSave>() { new CharacterSave(CharacterId.Blob) };
			}
			return ownedCharacters;
		}
	}

	public List<int> PurchasedPacks
	{
		get
		{
			if (purchasedPacks == null)
			{
				purchasedPacks = new List<int>();
			}
			return purchasedPacks;
		}
	}

	public Dictionary<LevelId, LevelProgressSave> Progress
	{
		get
		{
			if (progress == null)
			{
				progress = new Dictionary<LevelId, LevelProgressSave>();
			}
			return progress;
		}
	}

	public DailyChallengeSave DailyChallenge
	{
		get
		{
			if (dailyChallenge == null)
			{
				dailyChallenge = new DailyChallengeSave();
			}
			return dailyChallenge;
		}
	}

	public Dictionary<DailyChallengeDifficulty, DailyChallengeRecord> DailyChallengeRecords
	{
		get
		{
			if (dailyChallengeRecords == null)
			{
				dailyChallengeRecords = new Dictionary<DailyChallengeDifficulty, DailyChallengeRecord>();
			}
			return dailyChallengeRecords;
		}
	}

	public Dictionary<int, TutorialProgressSave> TutorialProgress
	{
		get
		{
			if (tutorialProgress == null)
			{
				tutorialProgress = new Dictionary<int, TutorialProgressSave>();
			}
			return tutorialProgress;
		}
	}
    #endregion

    #region Serialized Saving
	/// <summary>
	/// Get-or-create: the first request for pack 1, level 4 adds a default LevelProgressSave under
	/// LevelId(1, 4) and returns it. Later requests return that same object, so callers edit the
	/// stored progress in place.
	/// </summary>
	public LevelProgressSave GetProgressForLevel(int levelPackNumber, int levelNumber)
	{
		LevelProgressSave progress = null;
		if (!Progress.TryGetValue(new LevelId(levelPackNumber, levelNumber), out progress))
		{
			progress = new LevelProgressSave();
			Progress.Add(new LevelId(levelPackNumber, levelNumber), progress);
		}
		return progress;
    }

    /// <summary>
    /// Same get-or-create rule, keyed by tutorial section number.
    /// </summary>
    public TutorialProgressSave GetTutorialProgress(int tutorialSection)
    {
        TutorialProgressSave progress = null;
        if (!TutorialProgress.TryGetValue(tutorialSection, out progress))
        {
            progress = new TutorialProgressSave();
            TutorialProgress.Add(tutorialSection, progress);
        }

        return progress;
    }

    /// <summary>
    /// Same rule per difficulty; a newly added record starts with totalScore 0.
    /// </summary>
    public DailyChallengeRecord GetDailyChallangeRecordForDifficulty(DailyChallengeDifficulty difficulty)
    {
        DailyChallengeRecord record = null;
		if (DailyChallengeRecords.TryGetValue(difficulty, out record))
        {
            return record;
        }
		record = new DailyChallengeRecord();
		DailyChallengeRecords.Add(difficulty, record);
        return record;
    }

    /// <summary>
    /// The parameterless constructor leaves every field null, so each check here fills its part.
    /// Voice maker, music, characters, packs, records and tutorial progress stay null until their
    /// properties are read. All three volumes end at 1.
    /// </summary>
    public static SaveData CreateEmpty()
    {
		var saveData = new SaveData();
		if (saveData.player == null)
		{
			saveData.player = new PlayerSave();
		}
		if (saveData.progress == null)
		{
			saveData.progress = new Dictionary<LevelId, LevelProgressSave>();
		}
		if (saveData.settings == null)
		{
			saveData.settings = new SettingsSave();
		}
		if (saveData.stats == null)
		{
			saveData.stats = new StatsSave();
		}
		if (saveData.dailyChallenge == null)
		{
			saveData.dailyChallenge = new DailyChallengeSave();
			saveData.dailyChallenge.progress = new LevelProgressSave();
		}

        saveData.settings.masterVolume = 1;
        saveData.settings.musicVolume = 1;
        saveData.settings.soundVolume = 1;

        return saveData;
	}
	#endregion

	#region Sub classes
	[fsObject]
	public class SettingsSave
	{
		public float masterVolume;
		public float musicVolume;
		public float soundVolume;
		public string language;
        public bool tapIndicator;
        public CloudSaveAutoSync autoSync;

        /// <summary>
        /// Defaults are full volumes, tap indicator on, an empty language and cloud sync Undecided.
        /// </summary>
        public SettingsSave()
		{
            masterVolume = 1;
            musicVolume = 1;
            soundVolume = 1;
			tapIndicator = true;
			// system default
			language = string.Empty;
			autoSync = CloudSaveAutoSync.Undecided;
		}
		public SettingsSave(SettingsSave other)
		{
			masterVolume = other.masterVolume;
			musicVolume = other.musicVolume;
			soundVolume = other.soundVolume;
			language = other.language;
			tapIndicator = other.tapIndicator;
			autoSync = other.autoSync;
		}
	}

	[fsObject]
	public class PlayerSave
	{
		public int coins;
		public bool tutorialCompleted;
		public CharacterId selectedCharacter;
		public LevelId lastPlayedStage;
		public bool rateItSuppressed;
		public bool removeAdsPurchased;
		public bool freeCheckpointsPurchased;
		public bool removeAdsGiven;
		public bool receiptChecked;
		public bool unlockedAll;
		public bool unlockedAllCharacter;
        public bool unlockedCharacter12;
        public bool permanentShield;
        public int lastRecievedRewardCoin;
        public int playCount;
        public int dailyChallengeLeaderboardScore;
        public int jumpCount;
        public int dieBySpikesCount;
        public int jumpOverSpikesCount;
        public int jumpUpCount;

		/// <summary>
		/// Copies all twenty fields; lastPlayedStage is a struct and receives its value through the
		/// LevelId copy constructor.
		/// </summary>
		public PlayerSave(PlayerSave other)
		{
			coins = other.coins;
			tutorialCompleted = other.tutorialCompleted;
			selectedCharacter = other.selectedCharacter;
			lastPlayedStage	= new LevelId(other.lastPlayedStage);
			rateItSuppressed = other.rateItSuppressed;
			removeAdsPurchased = other.removeAdsPurchased;
			removeAdsGiven = other.removeAdsGiven;
			receiptChecked = other.receiptChecked;
			unlockedAll = other.unlockedAll;
            lastRecievedRewardCoin = other.lastRecievedRewardCoin;
            playCount = other.playCount;
            dailyChallengeLeaderboardScore = other.dailyChallengeLeaderboardScore;
            jumpCount = other.jumpCount;
            dieBySpikesCount = other.dieBySpikesCount;
            jumpOverSpikesCount = other.jumpOverSpikesCount;
            jumpUpCount = other.jumpUpCount;
            freeCheckpointsPurchased = other.freeCheckpointsPurchased;
			unlockedAllCharacter = other.unlockedAllCharacter;
            unlockedCharacter12 = other.unlockedCharacter12;
            permanentShield = other.permanentShield;
        }

        /// <summary>
        /// A new player starts with 50 coins, a reward-coin value of 5, Blob selected, stage (0, 0)
        /// as last played and every flag false.
        /// </summary>
        public PlayerSave()
        {
            selectedCharacter = CharacterId.Blob;
            lastPlayedStage = new LevelId(0, 0);
            coins = 50;
			lastRecievedRewardCoin = 5;
			tutorialCompleted = false;

            rateItSuppressed = false;
			freeCheckpointsPurchased = false;
			unlockedAllCharacter = false;
            unlockedCharacter12 = false;
            permanentShield = false;
            removeAdsPurchased = false;
            removeAdsGiven = false;
            receiptChecked = false;
            playCount = 0;
            dailyChallengeLeaderboardScore = 0;
            jumpCount = 0;
            dieBySpikesCount = 0;
            jumpOverSpikesCount = 0;
            jumpUpCount = 0;
        }
    }

    [fsObject]
    public class VoiceMakerSave
    {
        public List<VoiceType> existsVoiceType;


        public VoiceMakerSave()
        {
            // The field is still null when the constructor body starts, so the list is created on
            // every construction.
            if (existsVoiceType == null)
            {
                existsVoiceType = new List<VoiceType>();
            }
        }

        public VoiceMakerSave(VoiceMakerSave other)
        {
            // other.existsVoiceType must not be null; SaveData's copy constructor meets this by
            // reading through VoiceMakerSettingsSave.
            existsVoiceType = new List<VoiceType>(other.existsVoiceType);
        }
    }

    [fsObject]
    public class MusicSave
    {
        public MusicType type;

        public MusicSave(MusicSave other)
        {
            type = other.type;
        }

        public MusicSave(MusicType musicType)
        {
            type = musicType;
        }
    }

    [fsObject]
    public class SelectedMusicSave
    {
        public MusicType music;

        public SelectedMusicSave(SelectedMusicSave other)
        {
            music = other.music;
        }

        public SelectedMusicSave()
        {
            music = MusicType.Ingame001;
        }
    }

    [fsObject]
    public class StatsSave
    {
		public int totalPoints;
		public int totalCoins;
		public int totalJumps;

        public StatsSave() { }
		public StatsSave(StatsSave other)
		{
			totalPoints = other.totalPoints;
			totalCoins = other.totalCoins;
			totalJumps = other.totalJumps;
		}
	}

	[fsObject]
	public class CharacterSave
	{
		public CharacterId character;

        public CharacterSave(CharacterSave other)
		{
			character = other.character;
		}

		public CharacterSave(CharacterId characterId)
		{
			character = characterId;
		}
	}

	/// <summary>
	/// Saved under keys i and h. Struct equality compares both ints, so pickedUpCoins keeps each
	/// index and height pair only once.
	/// </summary>
	[fsObject]
    public struct PositionForSave
    {
        [fsProperty("i")]
        public int index;
        [fsProperty("h")]
        public int height;

        public PositionForSave(Position position) : this(position.index, position.height) { }
        public PositionForSave(int index, int height)
        {
            this.index = index;
            this.height = height;
        }
        public Position ToPosition()
        {
            return new Position(index, height);
        }
    }

    [fsObject]
    public class LevelProgressSave
    {
        [fsProperty("f")]
        public bool finished;
        [fsProperty("p")]
        public int pointsCollected;
        [fsProperty("t")]
        public int tries;
        [fsProperty("c")]
        public HashSet<PositionForSave> pickedUpCoins;
        [fsProperty("d")]
        public PositionForSave lastDeathPosition;
        [fsProperty("r")]
        public Dictionary<int, Position> recordsPerLane;
        [fsProperty("ac")]
        public bool allCoinsCollected;

        /// <summary>
        /// Stored as a fraction; InjectGIU1Save turns an old score of 85 into 0.85.
        /// </summary>
        [fsProperty("prc")]
        public float percent;

        [fsProperty("bprc")]
        public float bestPercent;

        /// <summary>
        /// Builds a new set and a new dictionary, so adding or removing entries on the copy leaves
        /// the source unchanged. other.pickedUpCoins and other.recordsPerLane must be non-null.
        /// </summary>
        public LevelProgressSave(LevelProgressSave other)
        {
            finished = other.finished;
            pointsCollected = other.pointsCollected;
            tries = other.tries;
            pickedUpCoins = new HashSet<PositionForSave>(other.pickedUpCoins);
            lastDeathPosition = other.lastDeathPosition;
            recordsPerLane = new Dictionary<int, Position>(other.recordsPerLane);
            allCoinsCollected = other.allCoinsCollected;
            percent = other.percent;
            bestPercent = other.bestPercent;
        }

        /// <summary>
        /// Lanes 0, 1 and 2 are seeded with (-1, -1), and lastDeathPosition gets the same
        /// placeholder, so lookups of those three lanes always find an entry.
        /// </summary>
        public LevelProgressSave() : this(false, 0, 0) { }
        public LevelProgressSave(bool finished, int pointsCollected, int tries)
        {
            this.finished = finished;
            this.pointsCollected = pointsCollected;
            this.tries = tries;
            this.percent = 0;
            this.bestPercent = 0;
            this.allCoinsCollected = false;
            this.pickedUpCoins = new HashSet<PositionForSave>();
            this.recordsPerLane = new Dictionary<int, Position>();
            this.recordsPerLane.Add(0, new Position(-1, -1));
            this.recordsPerLane.Add(1, new Position(-1, -1));
            this.recordsPerLane.Add(2, new Position(-1, -1));
            this.lastDeathPosition = new PositionForSave(-1, -1);
        }
    }

    /// <summary>
    /// Serialized as p and n. As the Progress key, LevelId(2, 3) built twice matches the same entry
    /// because struct equality compares both fields.
    /// </summary>
    [fsObject]
    public struct LevelId
    {
        [fsProperty("p")]
        public int levelPack;
        [fsProperty("n")]
        public int levelNumber;

        /// <summary>
        /// Copies both fields; for a struct this gives the same result as plain assignment.
        /// </summary>
        public LevelId(LevelId other)
        {
            levelPack = other.levelPack;
            levelNumber = other.levelNumber;
        }

        public LevelId(int levelPack, int levelNumber)
        {
            this.levelPack = levelPack;
            this.levelNumber = levelNumber;
        }
    }

    [fsObject]
    public class DailyChallengeSave
    {
        /// <summary>
        /// When written by InjectGIU1Save, this holds a DateTime in ToBinary form.
        /// </summary>
        public long lastLaunchTime;
        public LevelProgressSave progress;
        public int totalTries;
        public int percent;
        public int winStreak;
        public long lastWinTime;
        public DailyChallengeDifficulty difficulty;

        public DailyChallengeSave(DailyChallengeSave other)
        {
            lastLaunchTime = other.lastLaunchTime;
            // Requires other.progress to be non-null; the parameterless constructor and
            // CreateEmpty both set it.
            progress = new LevelProgressSave(other.progress);
            totalTries = other.totalTries;
            percent = other.percent;
            winStreak = other.winStreak;
            lastWinTime = other.lastWinTime;
            difficulty = other.difficulty;
        }

        /// <summary>
        /// winStreak and lastWinTime keep their zero defaults, and difficulty starts as Unselected.
        /// </summary>
        public DailyChallengeSave()
        {
            totalTries = 0;
            lastLaunchTime = 0;
            percent = 0;
            difficulty = DailyChallengeDifficulty.Unselected;
            progress = new LevelProgressSave();
        }
	}

	[fsObject]
	public class DailyChallengeRecord
	{
		public int totalScore;

		public DailyChallengeRecord(DailyChallengeRecord other)
		{
			totalScore = other.totalScore;
		}

		public DailyChallengeRecord()
		{
			totalScore = 0;
		}
    }

	/// <summary>
	/// Stored under keys t and f; the default is zero tries and not finished.
	/// </summary>
	[fsObject]
    public class TutorialProgressSave
    {
        [fsProperty("t")]
        public int tries;
        [fsProperty("f")]
        public bool finished;

        public TutorialProgressSave(TutorialProgressSave other)
        {
            tries = other.tries;
            finished = other.finished;
        }

        public TutorialProgressSave() : this(0, false) { }
        public TutorialProgressSave(int tries, bool finished)
        {
            this.tries = tries;
            this.finished = finished;
        }
    }
	#endregion
}
