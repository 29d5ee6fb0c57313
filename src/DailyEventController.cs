/*
 * Decides what today's daily challenge is and when the day rolls over, using local time with the
 * day boundary at hourWhenDayChange. The number of whole days since the first possible DateTime
 * becomes the seed. That seed picks one Setting for the saved difficulty and is passed on to the
 * level builder. On start, stored challenge progress is wiped once a day boundary has passed since
 * the last recorded launch.
 */
using System;

using UnityEngine;

public class DailyEventController : MonoBehaviour
{
	[Serializable]
	public class Setting
	{
		public float easyWeight;
		public float mediumWeight;
		public float hardWeight;
		
		public int numberOfTiles;
	}
	
	/// <summary>
	/// Hour of the day at which a new challenge begins; all day arithmetic here snaps to it.
	/// </summary>
	public static int hourWhenDayChange;
	/// <summary>
	/// When set, DaysSincePreviousTime always reports one day, so progress is cleared on every
	/// start.
	/// </summary>
	public static bool debugAlwaysTomorrow = false;

	public float easyGlobalWeight;
	public Setting[] easySettings;
	
	public float mediumGlobalWeight;
	public Setting[] mediumSettings;
	
	public float hardGlobalWeight;
	public Setting[] hardSettings;
	
	static DailyEventController instance;
	
	public static DailyEventController Instance
	{
		get 
		{
			if (ReferenceEquals(instance, null))
			{
				instance = FindObjectOfType<DailyEventController> ();
			}
			
			return instance;
		}
	}
	
	static DateTime Now { get { return DateTime.Now; } }
	
	void Awake ()
	{
		if (ReferenceEquals(instance, null))
		{
			instance = this;
		}
	}
	
	void Start ()
	{			
		// Must run before RegisterGameLaunch, which replaces the stored launch time this check
		// reads.
		ClearOldDailyChallengeProgress ();
		
		SaveManager.Instance.RegisterGameLaunch(Now.ToBinary());
	}
	
	#region API
	
	public void ClearOldDailyChallengeProgress()
	{
		int daysSincePreviousLaunch = DaysSincePreviousTime(SaveManager.Instance.GetLastGameLaunchTime());
		
		Logger.Log ("Days Since Previous Launch: " + daysSincePreviousLaunch);
		
		if (daysSincePreviousLaunch >= 1)
			SaveManager.Instance.ClearDailyChallengeProgress ();
	}
	
	public DailyChallengeData GetDailyChallengeDataForToday ()
	{
		int seed = 0;
		
		DateTime zeroDateTime = new DateTime (0);
		// Day zero at hourWhenDayChange. The whole-day count since then rises by one at that hour
		// each day, so with hour 6 the seed at 05:59 still equals the previous day's seed.
		zeroDateTime = new DateTime(zeroDateTime.Year, zeroDateTime.Month, zeroDateTime.Day, hourWhenDayChange, 0, 0);
		TimeSpan pastTime = Now - zeroDateTime;
		seed = pastTime.Days;
		
		Logger.Log ("Seed: " + seed);
		
		System.Random random = new System.Random(seed);
		
		DailyChallengeDifficulty todayDifficulty = SaveManager.Instance.GetDailyChallengeDifficulty();
		
		Setting setting = GetRandomSetting(random, todayDifficulty);
		
		Logger.Log ("Difficulty for today: " + todayDifficulty.ToString());
		
		float easyWeigth = setting.easyWeight;
		float mediumWeigth = setting.mediumWeight;
		float hardWeigth = setting.hardWeight;
		int tilesCount = setting.numberOfTiles;
		
		int coins = 0;
		switch (todayDifficulty)
		{
			case DailyChallengeDifficulty.Easy:
				coins = ConfigDatabase.Instance.dailyCoinsConfig.easyCoins;
				break;
			case DailyChallengeDifficulty.Medium:
				coins = ConfigDatabase.Instance.dailyCoinsConfig.mediumCoins;
				break;
			case DailyChallengeDifficulty.Hard:
				coins = ConfigDatabase.Instance.dailyCoinsConfig.hardCoins;
				break;
		}
		
		DailyChallengeData data = new DailyChallengeData (seed, easyWeigth, mediumWeigth, hardWeigth, tilesCount, coins, todayDifficulty);
		
		Logger.Log ("Setting for today: easyWeight: " + easyWeigth + ", mediumWeight: " + mediumWeigth + ", hardWeight: " + hardWeigth + ", tiles: " + tilesCount + ", coins: " + coins);
		
		return data;
	}
	
	Setting GetRandomSetting (System.Random random, DailyChallengeDifficulty difficulty)
	{
		// Fallback for a difficulty value the switch does not match.
		Setting[] settings = easySettings;

		switch (difficulty)
		{
			case DailyChallengeDifficulty.Easy:
				settings = easySettings;
				break;
			case DailyChallengeDifficulty.Medium:
				settings = mediumSettings;
				break;
			case DailyChallengeDifficulty.Hard:
				settings = hardSettings;
				break;
		}
		
		int length = settings.Length;

		// Driven by the seeded generator, so the same seed and difficulty always give the same
		// Setting.
		int index = random.Next (length);
		return settings [index];
	}
	
	public string GetNextDayFormattedCountown ()
	{
		DateTime now = Now;
		DateTime tomorrow = new DateTime(now.Year, now.Month, now.Day, hourWhenDayChange, 0, 0);
		// With hour 6, at 22:30:00 the next change is at 06:00 tomorrow, giving 07:30:00.
		tomorrow = tomorrow.AddDays(1);
		
		TimeSpan countdown = tomorrow - now;

		return string.Format ("{0:D2}:{1:D2}:{2:D2}", countdown.Hours, countdown.Minutes, countdown.Seconds);
	}
	#endregion
	
	public static int DaysSincePreviousTime (long previousTime)
	{
		if (debugAlwaysTomorrow)
			return 1;

		DateTime previousDate = DateTime.FromBinary(previousTime);
		// The previous launch is snapped to hourWhenDayChange on its own calendar day, or on the day
		// before when it came earlier than that hour, and
		// TimeSpan.Days truncates. A launch at 23:00 with hour 0, checked at 01:00 the next day,
		// is 25 hours later, which gives 1.
		previousDate = new DateTime(previousDate.Year, previousDate.Month, previousDate.Day, hourWhenDayChange, 0, 0).AddDays(previousDate.Hour < hourWhenDayChange ? -1 : 0);

		TimeSpan difference = Now - previousDate;
		
		return difference.Days;
	}
}
