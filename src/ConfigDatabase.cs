/*
 * The game's tunable numbers, kept on a prefab that each scene instantiates: level geometry, stage
 * and tutorial counts, star thresholds, coin prices and rewards, pack requirements, result tips,
 * and the music that can be selected with its preview, price and hints.
 */
using UnityEngine;
using System;

public class ConfigDatabase : MonoBehaviour
{
	[Serializable]
	public class LevelConfig
	{
		public float tileWidth = 64f;
		public float tileHeight = 64f;
		public int tilesInOneLane = 8;
		public float spriteWidth = 64f;
		public float spriteHeight = 64f;
		public float smallHeight = 32f;
	}

	[Serializable]
	public class TutorialConfig
	{
		public int firstTutorial = 1;
		public int lastTutorial = 3;
	}

	[Serializable]
	public class PointsConfig
	{
		public int easyPoints = 10;
		public int mediumPoints = 20;
		public int hardPoints = 30;

		/// <summary>
		/// The full length of the points bar: a third more than the three-star threshold.
		/// </summary>
		public int TotalPoints
		{
			get { return hardPoints + hardPoints / 3; }
		}
	}

	[Serializable]
	public class ShieldCoinsConfig
	{
		public int smallShieldPackCoins = 10;
		public int mediumShieldPackCoins = 25;
		public int largeShieldPackCoins = 40;
	}

	[Serializable]
	public class SlotmachineConfig
	{
		public int characterCost = 100;
	}

	[Serializable]
	public class FeatureConfig
	{
		public bool noAdsNoRateNoMoreGames = false;
		public bool noInAppPurchases = false;
	}

	[Serializable]
	public class DailyCoinsConfig
	{
		public int easyCoins = 10;
		public int mediumCoins = 20;
		public int hardCoins = 30;
	}

	[Serializable]
	public class ProgressConfig
	{
		/// <summary>
		/// Stars needed to open each pack, one for each stage of the packs before it: the lock counts a
		/// star for each finished stage, and a pack opens with the last stage of the one before.
		/// </summary>
		public int[] levelpackRequirements = new int[] { 0, 12, 24 };
	}

	[Serializable]
	public class CheckpointConfig
	{
		public int[] checkpointCosts = new int[] { 5, 10, 20, 40 };
	}

	[Serializable]
	public class Tip
	{
		public string key;
		public int number;

		public Tip(string key, int number)
		{
			this.key = key;
			this.number = number;
		}
	}

	[Serializable]
	public class TipsConfig
	{
		public Tip stageFinished = new Tip("Tip.StageFinished", 3);
		public Tip diedOnHard = new Tip("Tip.DiedOnHard", 3);
		public Tip diedElsewhere = new Tip("Tip.DiedElsewhere", 3);
		public Tip dailyFinished = new Tip("Tip.DailyFinished", 3);
		public Tip diedOnDaily = new Tip("Tip.DiedOnDaily", 3);
	}

	[Serializable]
	public class MusicSelectEntry
	{
		public MusicType musicType;
		public MusicType sampleId;
		public string musicName;
		public string spriteResourceName;
		public int cost;

		public MusicSelectEntry(MusicType musicType, MusicType sampleId, string musicName, int cost)
		{
			this.musicType = musicType;
			this.sampleId = sampleId;
			this.musicName = musicName;
			this.spriteResourceName = "Music/" + musicType;
			this.cost = cost;
		}
	}

	[Serializable]
	public class MusicSelectHint
	{
		public HintController.State state;
		public int number;

		public MusicSelectHint(HintController.State state, int number)
		{
			this.state = state;
			this.number = number;
		}
	}

	public int stagesInPack = 12;
	public LevelConfig levelConfig = new LevelConfig();
	public TutorialConfig tutorialConfig = new TutorialConfig();
	public PointsConfig pointsConfig = new PointsConfig();
	public ShieldCoinsConfig shieldCoinsConfig = new ShieldCoinsConfig();
	public SlotmachineConfig slotmachineConfig = new SlotmachineConfig();
	public FeatureConfig featureConfig = new FeatureConfig();
	public DailyCoinsConfig dailyCoinsConfig = new DailyCoinsConfig();
	public ProgressConfig progressConfig = new ProgressConfig();
	public CheckpointConfig checkpointConfig = new CheckpointConfig();
	public TipsConfig tipsConfig = new TipsConfig();

	public MusicSelectEntry[] musicSelectEntries = new MusicSelectEntry[]
	{
		new MusicSelectEntry(MusicType.Ingame031, MusicType.Sample04, "Bounce", 0),
		new MusicSelectEntry(MusicType.Ingame001, MusicType.Sample00, "Groove", 0),
		new MusicSelectEntry(MusicType.Ingame011, MusicType.Sample01, "Jump Street", 150),
		new MusicSelectEntry(MusicType.Ingame021, MusicType.Sample02, "Neon Steps", 150),
		new MusicSelectEntry(MusicType.Ingame041, MusicType.Sample03, "Night Drive", 300),
		new MusicSelectEntry(MusicType.IngameBeat, MusicType.SampleBeat, "Beat", 0)
	};

	public MusicSelectHint[] musicSelectHints = new MusicSelectHint[]
	{
		new MusicSelectHint(HintController.State.Default, 2),
		new MusicSelectHint(HintController.State.SelectOwnedMusic, 1),
		new MusicSelectHint(HintController.State.SelectLockedMusic, 1),
		new MusicSelectHint(HintController.State.SelectEmptyVoice, 1),
		new MusicSelectHint(HintController.State.SelectExistsVoice, 1),
		new MusicSelectHint(HintController.State.RecordVoice, 1)
	};

	static ConfigDatabase instance;

	public static ConfigDatabase Instance
	{
		get
		{
			if (ReferenceEquals(instance, null))
			{
				instance = FindObjectOfType<ConfigDatabase>();
			}

			return instance;
		}
	}

	void Awake()
	{
		instance = this;
	}

	public MusicSelectEntry GetMusic(MusicType musicType)
	{
		foreach (MusicSelectEntry entry in musicSelectEntries)
		{
			if (entry.musicType == musicType)
				return entry;
		}
		return musicSelectEntries[0];
	}

	/// <summary>
	/// Coins asked for continuing from a checkpoint of the given value; a value outside the cost
	/// table (such as -1 for no checkpoint) costs the first entry.
	/// </summary>
	public int GetCheckpointCostForValue(int checkpointValue)
	{
		if (checkpointValue < 0 || checkpointValue >= checkpointConfig.checkpointCosts.Length)
			return checkpointConfig.checkpointCosts[0];
		return checkpointConfig.checkpointCosts[checkpointValue];
	}
}
