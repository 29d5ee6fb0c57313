/*
 * Migrates an older save kept in PlayerPrefs into a fresh SaveData. Load reads the JSON under the
 * "saveData" key and parses it into GIU1Save, whose PostJSONStuff must run first to fill the list
 * fields. LoadGIU1Save and LoadAchievementData then copy the values into the static fields here
 * and delete the migrated PlayerPrefs keys. InjectGIU1Save builds the new SaveData from those
 * static fields, so it depends on that order of calls. When no stored data exists, Load returns an
 * empty SaveData and nothing is converted.
 */
using UnityEngine;
using System.Collections.Generic;

public static class SaveConverter
{
	public static int ActualStage = 0;

	public static string Version = string.Empty;

	/// <summary>
	/// Compile-time switch: when true, LoadGIU1Save marks any save that has an IP value as premium,
	/// whatever that value is.
	/// </summary>
	public const bool PREMIUM = false;

	public static bool HasIAP_RemoveAds = false;

	public static bool HasIAP_UnlockAll = false;

	public static bool IsSoundEnabled = true; // music and sfx
    public static bool IsVoiceEnabled = true; // voice
	public static bool IsPremium = false;

	/// <summary>
	/// Per-stage lists indexed by global stage number; InjectGIU1Save splits each index into a pack
	/// and a level inside it.
	/// </summary>
	public static List<int> levelScores = new List<int>();
    public static List<float> levelRecords = new List<float>();
    public static List<int> levelTries = new List<int>();

	/// <summary>
	/// Daily-challenge values from the old save; InjectGIU1Save copies them into
	/// SaveData.dailyChallenge.
	/// </summary>
	public static int actualRandomLevelTries = 0;
	public static float actualRandomLevelRecord = 0;
	public static int actualRandomLevelScore = 100;
	public static int latestCharacterId = 0;
	public static int dailyChallengeLeaderboardScore = 0;

	public static List<int> ownedCharacters = new List<int>();
	public static int usedCharacterId = 0;
	public static int totalCoins = 0;
	public static bool hasTutorialCompleted = false;
	/// <summary>
	/// Set by Load: true when the "saveData" key held anything other than the "nodata" default,
	/// even if parsing it then failed.
	/// </summary>
	public static bool wasGIU1Save = false;

	/// <summary>
	/// Filled by LoadAchievementData; when that call is skipped because parsing failed, it keeps
	/// its earlier values (zeros on first use).
	/// </summary>
	private static AchievementData aD = new AchievementData();

	public static int lastPlayedStage = 0;
	public static bool needRateNotification = true;
	/// <summary>
	/// Fallback used when the old save has no LRLD value; InjectGIU1Save stores it through
	/// ToBinary.
	/// </summary>
	public static System.DateTime lastRandomLevelDate = new System.DateTime (1950, 1, 1);

	/// <summary>
	/// Reads five counters stored under separate PlayerPrefs keys, each defaulting to 0, then
	/// deletes those keys, so a second call reads zeros.
	/// </summary>
	public static void LoadAchievementData()
	{
		aD.PlayCount = PlayerPrefs.GetInt ("PlayCount", 0);
		aD.JumpCount = PlayerPrefs.GetInt ("JumpCount", 0);
		aD.JumpUpCount = PlayerPrefs.GetInt ("JumpUpCount", 0);
		aD.DieCount = PlayerPrefs.GetInt ("DieCount", 0);
		aD.JumpOverSpikeCount = PlayerPrefs.GetInt ("JumpOverSpikeCount", 0);

		PlayerPrefs.DeleteKey ("PlayCount");
		PlayerPrefs.DeleteKey ("JumpCount");
		PlayerPrefs.DeleteKey ("JumpUpCount");
		PlayerPrefs.DeleteKey ("DieCount");
		PlayerPrefs.DeleteKey ("JumpOverSpikeCount");
    }



	/// <summary>
	/// Holds the counters from LoadAchievementData until InjectGIU1Save copies them into
	/// PlayerSave; DieCount goes to dieBySpikesCount.
	/// </summary>
	[System.Serializable]
    public class AchievementData
	{
		public int PlayCount;
		public int JumpCount;
		public int JumpUpCount;

		public int DieCount;
		public int JumpOverSpikeCount;
	}

	/// <summary>
	/// Once stored data exists, the old key is deleted and InjectGIU1Save runs even if parsing
	/// threw. A failed conversion therefore still yields a SaveData, built from whatever the static
	/// fields held at that point, including any fields LoadGIU1Save assigned before the exception.
	/// </summary>
	public static SaveData Load()
	{
		string savedJson = PlayerPrefs.GetString ("saveData", "nodata");
		GIU1Save saveData = null;

		if (savedJson == "nodata")
		{
			saveData = new GIU1Save();
            Logger.Log("Nincs GUI1 mentés!");
            wasGIU1Save = false;
        }
		else
		{
            wasGIU1Save = true;
            try
			{
				saveData = JsonUtility.FromJson<GIU1Save>(savedJson);
				// Must come before LoadGIU1Save, which reads the HR2List, HS2List, HT2List and
				// CHARSList fields this fills.
				saveData.PostJSONStuff ();
				LoadGIU1Save(saveData);
                LoadAchievementData();
                AnalyticsManager.LogEvent("giu1SaveConversionSucceded");
            }
			catch(System.Exception)
			{
				Logger.LogError("GIU1 mentés json hiba!");
				AnalyticsManager.LogEvent ("giu1SaveConversionFailed");
				saveData = new GIU1Save();
			}
			// Deleted on success and failure alike, so the next Load takes the no-data path.
			PlayerPrefs.DeleteKey("saveData");
            return InjectGIU1Save();
		}

		return SaveData.CreateEmpty();
	}

	/// <summary>
	/// All values in the old save are strings. A null field keeps a default, while a present but
	/// non-numeric value makes int.Parse, float.Parse or DateTime.Parse throw, and Load catches
	/// that.
	/// </summary>
	private static void LoadGIU1Save(GIU1Save save)
	{
        Logger.Log("LoadGIU1Save");
        int outVal = PlayerPrefs.GetInt("TUTORIAL 10", 0);

		// The key is deleted only when its value is positive; a zero leaves the key in place and
		// hasTutorialCompleted unchanged.
		if (outVal > 0)
		{
			hasTutorialCompleted = true;
			PlayerPrefs.DeleteKey("TUTORIAL 10");
		}

		lastPlayedStage = PlayerPrefs.GetInt("LastPlayedStage", 0);
		PlayerPrefs.DeleteKey("LastPlayedStage");

		// Any non-zero stored value means true; a missing key reads as 0 and gives false.
		needRateNotification = (PlayerPrefs.GetInt("NeedRateNotififaction", 0) == 0 ? false : true);
		PlayerPrefs.DeleteKey("NeedRateNotififaction");		

        dailyChallengeLeaderboardScore = PlayerPrefs.GetInt("DCLS", 0);
        PlayerPrefs.DeleteKey("DCLS");


        latestCharacterId = (save.LCID == null ? 0 : int.Parse(save.LCID));

        Version = (save.VS == null ? string.Empty : save.VS);

		string savedList = (save.HR2 == null ? null : save.HR2);
		if (savedList != null)
		{
			levelRecords = save.HR2List.ConvertAll(new System.Converter<string, float>(float.Parse));
		}

		savedList = (save.HS2 == null ? null : save.HS2);
		// Without stage scores, both stage pointers are reset to 0, overriding the LastPlayedStage
		// value read above.
		if (savedList != null)
		{
			levelScores = save.HS2List.ConvertAll(new System.Converter<string, int>(int.Parse));
		}
		else
		{
			ActualStage = 0;
			lastPlayedStage = 0;
		}

		// HT2List is never null after PostJSONStuff, so no guard is needed; a missing HT2 yields
		// an empty list.
		levelTries = save.HT2List.ConvertAll(new System.Converter<string, int>(int.Parse));

		actualRandomLevelTries = (save.ARLT == null ? 0 : int.Parse(save.ARLT));
		actualRandomLevelScore = (save.ARLS == null ? 0 : int.Parse(save.ARLS));
		lastRandomLevelDate = (save.LRLD == null ? new System.DateTime(1950, 1, 1) : System.DateTime.Parse(save.LRLD));
		
		// Flags are stored as numbers and only the value 1 counts as true, so "2" gives false.
		HasIAP_RemoveAds = (save.HIR == null ? false : (int.Parse(save.HIR) == 1));
		HasIAP_UnlockAll = (save.HIU == null ? false : (int.Parse(save.HIU) == 1));

        IsSoundEnabled = (save.ISE == null ? true : ( int.Parse(save.ISE) == 1));
		IsVoiceEnabled = (save.IVE == null ? true : (int.Parse(save.IVE) == 1));
        // A missing IP yields false even when PREMIUM is true; when IP is present, PREMIUM forces
        // true.
        IsPremium = (save.IP == null ? false : (SaveConverter.PREMIUM || (int.Parse(save.IP) == 1)));

		string savedCharacters = (save.CHARS == null ? null : save.CHARS);
		if (savedCharacters != null)
		{
			ownedCharacters = save.CHARSList.ConvertAll(new System.Converter<string, int>(int.Parse));
		}

		usedCharacterId = (save.USEDCHAR == null ? 0 : int.Parse (save.USEDCHAR));
		totalCoins = (save.COINS == null ? 0 : int.Parse (save.COINS));
	}

	/// <summary>
	/// Reads only the static fields, so called on its own it converts whatever those fields
	/// currently hold.
	/// </summary>
	public static SaveData InjectGIU1Save()
	{
        Logger.Log("InjectGIU1Save");
        SaveData saveData = SaveData.CreateEmpty();

        //random level stuffs
        saveData.dailyChallenge.percent = actualRandomLevelScore;
        saveData.dailyChallenge.lastLaunchTime = lastRandomLevelDate.ToBinary();
		saveData.dailyChallenge.progress.tries = actualRandomLevelTries;

        int stagesInPack = ConfigDatabase.Instance.stagesInPack;
        int levelPacksCount = Database.Instance.levelPacks.Length;
		int levelPackNumber = 0;

        // Each global index maps to a pack and a level: if stagesInPack were 10, index 23 would
        // become pack 2, level 3.
        for (int index = 0; index < levelScores.Count; index++)
        {
            levelPackNumber = index / stagesInPack;
            int levelNumber = (index % stagesInPack);

            // The progress entry is created for every stage index, including stages whose score is
            // 0.
            SaveData.LevelProgressSave progress = saveData.GetProgressForLevel(levelPackNumber, levelNumber);
            Dictionary<int, Position> records = progress.recordsPerLane;

            if (HasIAP_UnlockAll)
            {
                saveData.player.unlockedAll = true;
            }

            if (levelScores[index] != 0)
            {
                // Old scores are whole percentages; 85 becomes 0.85 for both percent and
                // bestPercent.
                progress.percent = (float) levelScores[index] / 100;
                progress.bestPercent = (float) levelScores[index] / 100;
                progress.tries = index < levelTries.Count ? levelTries[index] : 0;

                // The stored record is rounded up to a tile index, so 12.3 gives 13, and a missing
                // record gives 0. The level is loaded only to look up the height at that tile.
                int targetX = Mathf.CeilToInt(index < levelRecords.Count ? levelRecords[index] : 0);
                string path = Database.Instance.levelPacks[levelPackNumber].levelResources[levelNumber];
                LevelData levelData = LevelData.CreateFromSave(path);
                levelData.Prepare();
                int targetY = levelData.GetTargetHeightForTile(targetX, 1);

                // Only lane 0 receives the record; lanes 1 and 2 keep the (-1, -1) placeholder set
                // by LevelProgressSave.
                records[0] = new Position(targetX, targetY);
            }
        }

        int lastPlayedLevelPackNumber = lastPlayedStage / stagesInPack;
        int lastPlayedLevelNumber = (lastPlayedStage % stagesInPack);

        saveData.player.lastPlayedStage = new SaveData.LevelId(lastPlayedLevelPackNumber, lastPlayedLevelNumber);
        saveData.player.rateItSuppressed = !needRateNotification;
        saveData.player.dailyChallengeLeaderboardScore = dailyChallengeLeaderboardScore;
		saveData.player.removeAdsGiven = HasIAP_RemoveAds;
        
        // Premium grants ad removal as both given and purchased, and marks the receipt as checked.
        if(IsPremium)
        {
            saveData.player.removeAdsGiven = true;
            saveData.player.removeAdsPurchased = true;
            saveData.player.receiptChecked = true;
        }

        // Only master volume is migrated: a muted old game sets it to 0. The voice flag is not
        // carried over.
        saveData.settings.masterVolume = IsSoundEnabled ? 1 : 0;
        

        saveData.player.selectedCharacter = GetGIU2CharacterID(usedCharacterId);

		// CreateEmpty leaves ownedCharacters null, so the list starts empty here rather than with
		// the Blob entry the OwnedCharacters property would add.
		if (saveData.ownedCharacters == null)
		{
			saveData.ownedCharacters = new List<SaveData.CharacterSave>();
		}

		foreach (var characterId in ownedCharacters)
		{
			saveData.ownedCharacters.Add(new SaveData.CharacterSave(GetGIU2CharacterID(characterId)));
        }
		
        saveData.player.coins = totalCoins;
        
		saveData.player.tutorialCompleted = hasTutorialCompleted;
		saveData.player.playCount = aD.PlayCount;
		saveData.player.jumpCount = aD.JumpCount;
		saveData.player.jumpOverSpikesCount = aD.JumpOverSpikeCount;
		saveData.player.jumpUpCount = aD.JumpUpCount;
		saveData.player.dieBySpikesCount = aD.DieCount;

		return saveData;
	}

	/// <summary>
	/// Writes a sample old save into PlayerPrefs, namely a tutorial flag, a die counter and the
	/// text of the saveDummy resource, so the next Load runs the conversion path.
	/// </summary>
	public static void ImitateGIU1Save()
	{
        Logger.Log("GIU1 MENTÉS SZIMULÁLÁSA");

        PlayerPrefs.SetInt ("TUTORIAL 10", 1);
		PlayerPrefs.SetInt ("DieCount", 230);

		var txt = Resources.Load("saveDummy") as TextAsset;

		PlayerPrefs.SetString("saveData", txt.ToString());
	}

	/// <summary>
	/// Values jump from 12 to 20 and from 31 to 41; GetGIU2CharacterID uses only the member names.
	/// </summary>
	public enum OldCharacterID
	{
		Blob = 0,
		Chloe = 1,
		Flex = 2,
		Kid = 3,
		Robo = 4,
		Emo = 5,
		Joshua = 6,
		Lucy = 7,
		Atom = 8,
		Mia = 9,
		Daddy = 10,
		Tito = 11,
		Big = 12,
		Rat = 20,
		Ox = 21,
		Tiger = 22,
		Rabbit = 23,
		Dragon = 24,
		Snake = 25,
		Horse = 26,
		Goat = 27,
		Monkey = 28,
		Rooster = 29,
		Dog = 30,
		Pig = 31,
		Adventure = 41,
		Bat = 42,
		Bulb = 43,
		Burden = 44,
		Conical = 45,
		Honey = 46,
		Matador = 47,
		Plazma = 48,
		Sirius = 49,
		Speedy = 50
	}

	/// <summary>
	/// Translates an id by name: 3 casts to Kid, and that name parses to CharacterId.Kid. An id
	/// with no OldCharacterID member becomes a numeric string, which Enum.Parse reads as a number.
	/// A name missing from CharacterId throws ArgumentException.
	/// </summary>
	public static CharacterId GetGIU2CharacterID(int giu1CharaterID)
	{
		OldCharacterID oldCID = (OldCharacterID) giu1CharaterID;
		string oldCIDstr = oldCID.ToString();

		CharacterId newCID = (CharacterId) System.Enum.Parse(typeof(CharacterId), oldCIDstr);
		
		return newCID;
	}

	/// <summary>
	/// Matches the old JSON layout read by JsonUtility, with every value a string. HR2, HS2, HT2
	/// and CHARS hold JSON arrays as text, which PostJSONStuff expands into the NonSerialized list
	/// fields.
	/// </summary>
	[System.Serializable]
	public class GIU1Save
	{
		public string AS;
		public string LCID;
		public string VS;
		public string ARLT;
		public string ARLR;
		public string ARLS;
		public string LRLD;

		public string HS2;
		public string HT2;
		public string HR2;

		public string HIR;
		public string HIU;
		public string ISE;
		public string IVE;
        public string IP;

		public string USEDCHAR;
		public string CHARS;
		public string COINS;

		[System.NonSerialized]
		public List<string> HR2List;
		[System.NonSerialized]
		public List<string> CHARSList;
		[System.NonSerialized]
		public List<string> HT2List;
		[System.NonSerialized]
		public List<string> HS2List;

		public GIU1Save(){}

		public void PostJSONStuff()
		{
			HR2List = InLineJSONHelper(HR2);
			CHARSList = InLineJSONHelper(CHARS);
			HT2List = InLineJSONHelper(HT2);
			HS2List = InLineJSONHelper(HS2);
		}

		/// <summary>
		/// JsonUtility cannot read a top-level array, so the text is wrapped as the elem field of
		/// an object: ["1","2"] becomes { "elem": ["1","2"]} and fills StringList.elem. Null or
		/// empty input gives an empty list.
		/// </summary>
		private List<string> InLineJSONHelper(string a)
		{
			StringList hr2 = new StringList();

			if (string.IsNullOrEmpty(a))
			{
				return new List<string>();
			}

			string wrappedJson = a.Insert(0, "{ \"elem\": ") + "}";

			JsonUtility.FromJsonOverwrite(wrappedJson, hr2);

			return new List<string>(hr2.elem);
		}

		[System.Serializable]
		public class StringList
		{
			public List<string> elem;
		}
	}
}
