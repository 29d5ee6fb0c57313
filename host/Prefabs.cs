// The prefabs the scenes instantiate and the assets Resources.Load finds, made in code in place of
// the engine's asset files: the managers and databases each scene creates, the tiles, pickups,
// ball and characters, the audio catalogue with silent clips, and the Resources prefabs.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	static class Prefabs
	{
		/// <summary>
		/// Handles to the managers and databases that Register makes; they stay null until Register
		/// has run.
		/// </summary>
		public static Database database;
		public static SaveDatabase saveDatabase;
		public static ConfigDatabase configDatabase;
		public static AudioEvents audioEvents;
		public static SaveManager saveManager;
		public static QualityManager qualityManager;
		public static DailyEventController dailyEventController;
		public static InputController inputController;
		public static SectionDatabase sectionDatabase;
		public static AchievementController achievementController;

		// Level packs: the stage files each pack plays, in order.
		static readonly string[][] Packs =
		{
			new[] { "pack1_1", "pack1_2", "pack1_3", "pack1_4", "pack1_5", "pack1_6", "pack1_7", "pack1_8", "pack1_9", "pack1_10", "pack1_11", "pack1_12" },
			new[] { "pack2_1", "pack2_2", "pack2_3", "pack2_4", "pack2_5", "pack2_6", "pack2_7", "pack2_8", "pack2_9", "pack2_10", "pack2_11", "pack2_12" },
			new[] { "pack3_1", "pack3_2", "pack3_3", "pack3_4", "pack3_5", "pack3_6", "pack3_7", "pack3_8", "pack3_9", "pack3_10", "pack3_11", "pack3_12" }
		};

		/// <summary>
		/// The twelve ids flagged as zodiac in Characters; membership is checked with
		/// Array.IndexOf, so the order here has no effect.
		/// </summary>
		static readonly CharacterId[] Zodiac =
		{
			CharacterId.Rat, CharacterId.Ox, CharacterId.Tiger, CharacterId.Rabbit, CharacterId.Dragon, CharacterId.Snake,
			CharacterId.Horse, CharacterId.Goat, CharacterId.Monkey, CharacterId.Rooster, CharacterId.Dog, CharacterId.Pig
		};

		/// <summary>
		/// Session.Boot calls this after Engine.Reset and before any scene builder is registered,
		/// so every prefab and resource exists before the main menu loads.
		/// </summary>
		public static void Register()
		{
			database = Make<Database>("Database");
			database.colorEntries = Colors();
			database.characterEntries = Characters();
			database.iosBannedCharacters = new CharacterId[0];
			database.androidBannedCharacters = new CharacterId[0];
			// One LevelPack per row of Packs, named Pack 1 to Pack 3 with packName Stagepack.1 to
			// Stagepack.3; each row's twelve stage names become its levelResources in the same
			// order.
			database.levelPacks = new LevelPack[Packs.Length];
			for (int i = 0; i < Packs.Length; i++)
			{
				database.levelPacks[i] = Make<LevelPack>("Pack " + (i + 1));
				database.levelPacks[i].packName = "Stagepack." + (i + 1);
				database.levelPacks[i].levelResources = Packs[i];
			}
			database.tilePrefabEntries = Tiles();
			database.pickupPrefabEntries = new[] { Pickup(PickupType.Point), Pickup(PickupType.Coin) };
			database.tutorialAnimEntries = new[] { new Database.TutorialAnimEntry { section = 1, anim = Engine.CreatePrefab("TutorialAnim") } };
			database.ballPrefab = BallPrefab();
			database.springDotPrefab = Engine.CreatePrefab("SpringDot").AddComponent<RectTransform>();
			database.checkpointPrefab = Make<Checkpoint>("Checkpoint");
			// Nothing else is set on the checkpoint, so Fill gives each of its empty inspector
			// references a placeholder.
			Ui.Fill(database.checkpointPrefab);

			saveDatabase = Make<SaveDatabase>("SaveDatabase");
			configDatabase = Make<ConfigDatabase>("ConfigDatabase");
			saveManager = Make<SaveManager>("SaveManager");
			inputController = Make<InputController>("InputController");

			qualityManager = Make<QualityManager>("QualityManager");
			// The low preset switches every listed visual extra off; the high preset sets only its
			// preset value and leaves the other fields as a new QualitySettingsData starts.
			qualityManager.lowPreset = new QualitySettingsData { preset = QualityPreset.Low, showBackground = false, showBackgroundParticles = false, showBlobParticles = false, animatePickups = false, animateTiles = false, animateGui = false, animatedDroplets = false };
			qualityManager.highPreset = new QualitySettingsData { preset = QualityPreset.High };

			dailyEventController = Make<DailyEventController>("DailyEventController");
			// Each setting holds easy, medium and hard weights and a tile count. The three weights
			// in every setting add up to 1, e.g. 0.3 + 0.5 + 0.2, and the tile count grows from 60
			// in the first easy setting to 120 in the last hard one.
			dailyEventController.easySettings = new[] { Setting(0.7f, 0.3f, 0f, 60), Setting(0.6f, 0.4f, 0f, 80) };
			dailyEventController.mediumSettings = new[] { Setting(0.3f, 0.5f, 0.2f, 80), Setting(0.2f, 0.6f, 0.2f, 100) };
			dailyEventController.hardSettings = new[] { Setting(0f, 0.4f, 0.6f, 100), Setting(0f, 0.3f, 0.7f, 120) };

			sectionDatabase = Make<SectionDatabase>("SectionDatabase");
			sectionDatabase.easySections = new[] { "daily_easy_1", "daily_easy_2" };
			sectionDatabase.mediumSections = new[] { "daily_medium_1", "daily_medium_2" };
			sectionDatabase.hardSections = new[] { "daily_hard_1", "daily_hard_2" };
			achievementController = Make<AchievementController>("AchievementController");

			// The audio controller, its source manager and the character sounds manager share one
			// prefab object, and the catalogue from AudioCatalogue becomes its database prefab.
			audioEvents = Make<AudioEvents>("AudioController");
			audioEvents.player = audioEvents.gameObject.AddComponent<NativeSourceManager>();
			audioEvents.characterSoundsManager = audioEvents.gameObject.AddComponent<CharacterSoundsManager>();
			audioEvents.audioDatabasePrefab = AudioCatalogue();

			// These objects are registered by name as resources, where Resources.Load looks for
			// them, instead of being kept in the static fields above.
			Engine.RegisterResource("Plugin Manager", Make<PluginManager>("Plugin Manager"));
			Engine.RegisterResource("Advert Manager", Make<AdvertManager>("Advert Manager"));
			FontManager fontManager = Make<FontManager>("Font Manager");
			fontManager.defaultFont = new Font("Default");
			// zh-CHS is the only language with its own entry; apart from it there is just the
			// default font.
			fontManager.fonts = new[] { new FontManager.FontEntry { languageCode = "zh-CHS", font = new Font("Chinese") } };
			Engine.RegisterResource("Font Manager", fontManager);
			AndroidTvAnimationCurve curve = Make<AndroidTvAnimationCurve>("Android TV Animation Curve");
			// Three keys: 1 at the start, 1.1 halfway and 1 again at the end, a 10% overshoot that
			// settles back.
			curve.androidTvAnimationCurve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(0.5f, 1.1f), new Keyframe(1f, 1f));
			Engine.RegisterResource("Android TV Animation Curve", curve);
		}

		/// <summary>
		/// Creates a prefab object with the given name and adds one component of type T; callers
		/// add any further components to its gameObject.
		/// </summary>
		public static T Make<T>(string name) where T : Component
		{
			return Engine.CreatePrefab(name).AddComponent<T>();
		}

		// One tile prefab per tile type: a column sprite with colourable and glowing parts.
		static Database.TileEntry[] Tiles()
		{
			// The first TileType value is skipped, so the array is one shorter than the enum. With
			// five values, for example, indices 1 to 4 fill entries 0 to 3.
			TileType[] types = (TileType[])Enum.GetValues(typeof(TileType));
			Database.TileEntry[] entries = new Database.TileEntry[types.Length - 1];
			for (int i = 1; i < types.Length; i++)
			{
				GameObject go = Engine.CreatePrefab("Tile " + types[i]);
				go.AddComponent<RectTransform>();
				Tile tile = go.AddComponent<Tile>();
				tile.cylinderSprite = Ui.Add<Image>(go, "Cylinder");
				tile.colorableSprites = new[] { Ui.Add<Image>(go, "Top") };
				tile.glowSprites = new[] { Ui.Add<Image>(go, "Glow") };
				tile.colorableParticles = new ParticleSystem[0];
				tile.onlyInEditor = new[] { Ui.Label(go, "EditorMark", types[i].ToString()).gameObject };
				// Fill runs after the named parts are set, so it adds placeholders only for the
				// references still empty.
				Ui.Fill(tile);
				// This comes after Fill on purpose: if the cylinder were cleared earlier, Fill
				// would give the glass tiles a placeholder cylinder again.
				if (types[i] == TileType.GlassBreak || types[i] == TileType.GlassSafe)
					tile.cylinderSprite = null; // a pane, not a column: Beautify leaves it out of the stack below
				entries[i - 1] = new Database.TileEntry { name = types[i].ToString(), type = types[i], prefab = tile };
			}
			return entries;
		}

		// The ball: its movement curves, the splash it leaves when it dies, and the animated face.
		static Ball BallPrefab()
		{
			GameObject go = Engine.CreatePrefab("Ball");
			go.AddComponent<RectTransform>();
			Ball ball = go.AddComponent<Ball>();
			// The curves and the splash are separate prefabs that the ball refers to, not children
			// of it.
			ball.curvesPrefab = Make<BallCurves>("BallCurves");
			ball.splashPrefab = Make<SplashController>("Splash");
			ball.splashPrefab.gameObject.AddComponent<RectTransform>();
			ball.splashPrefab.main = Ui.Add<Image>(ball.splashPrefab.gameObject, "Main");
			ball.splashPrefab.small = Ui.Add<Image>(ball.splashPrefab.gameObject, "Small");
			GameObject face = Ui.Node(go, "Sprite");
			face.AddComponent<Image>();
			// appear plays Appear, which exits to Idle; play goes to Playing, and Glow exits back
			// to Playing; kill and finish go to Killed and Finished. Appear is given 0.5 and Glow
			// 0.3.
			face.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController()
				.AddState("Hidden").AddState("Appear", 0.5f).AddState("Idle").AddState("Playing").AddState("Glow", 0.3f).AddState("Killed").AddState("Finished")
				.AddTriggerTransition(null, "Appear", "appear").AddExitTransition("Appear", "Idle")
				.AddTriggerTransition(null, "Playing", "play").AddExitTransition("Glow", "Playing")
				.AddTriggerTransition(null, "Killed", "kill").AddTriggerTransition(null, "Finished", "finish");
			face.AddComponent<BallSpriteAnimation>();
			return ball;
		}

		static Database.PickupEntry Pickup(PickupType type)
		{
			Pickup pickup = Make<Pickup>("Pickup " + type);
			pickup.gameObject.AddComponent<RectTransform>();
			// Nothing is set on the pickup by hand; its empty inspector references all get
			// placeholders from Fill.
			Ui.Fill(pickup);
			return new Database.PickupEntry { type = type, prefab = pickup };
		}

		static DailyEventController.Setting Setting(float easy, float medium, float hard, int tiles)
		{
			return new DailyEventController.Setting { easyWeight = easy, mediumWeight = medium, hardWeight = hard, numberOfTiles = tiles };
		}

		static Database.ColorEntry[] Colors()
		{
			// Twenty-five colours are matched to ColorType by position (entry i gets
			// (ColorType)i), so reordering this list changes which type gets which colour.
			Color[] colors =
			{
				Color.gray, Color.white, new Color(0.3f, 0.8f, 0.3f), new Color(1f, 0.8f, 0.2f), new Color(0.9f, 0.3f, 0.3f),
				Color.white, Color.gray, Color.green, Color.yellow, new Color(0.2f, 0.5f, 1f), Color.gray, new Color(1f, 1f, 0.6f),
				Color.white, Color.yellow, new Color(0.7f, 0.3f, 1f), new Color(0.3f, 0.8f, 1f), new Color(1f, 0.5f, 0.2f),
				new Color(0.2f, 0.9f, 0.6f), new Color(0.6f, 0.2f, 0.8f), Color.green, Color.white, Color.red, Color.gray,
				new Color(1f, 0.6f, 0f), Color.black
			};
			Database.ColorEntry[] entries = new Database.ColorEntry[colors.Length];
			for (int i = 0; i < colors.Length; i++)
				entries[i] = new Database.ColorEntry { type = (ColorType)i, color = colors[i] };
			return entries;
		}

		static Database.CharacterEntry[] Characters()
		{
			// One CharacterConfig per CharacterId value. Its sprite name is the id's name, e.g.
			// Rat, and it is flagged zodiac when the id is in Zodiac.
			CharacterId[] ids = (CharacterId[])Enum.GetValues(typeof(CharacterId));
			Database.CharacterEntry[] entries = new Database.CharacterEntry[ids.Length];
			for (int i = 0; i < ids.Length; i++)
			{
				CharacterConfig config = Make<CharacterConfig>("Character " + ids[i]);
				config.spriteResourceName = ids[i].ToString();
				config.zodiac = Array.IndexOf(Zodiac, ids[i]) >= 0;
				// Registers five face sprites per character under the sprite name plus a suffix,
				// e.g. Rat_idle through Rat_dead.
				foreach (string face in new[] { "_idle", "_blink", "_sing", "_ouch", "_dead" })
					Engine.RegisterResource(config.spriteResourceName + face, Ui.Sprite(config.spriteResourceName + face));
				entries[i] = new Database.CharacterEntry { id = ids[i], character = config };
			}
			return entries;
		}

		// Every music, sound and voice the game names, each with an audio source holding a silent clip.
		static AudioDatabase AudioCatalogue()
		{
			AudioDatabase audio = Make<AudioDatabase>("AudioDatabase");
			MusicType[] music = (MusicType[])Enum.GetValues(typeof(MusicType));
			audio.musicEntrties = new AudioDatabase.MusicEntry[music.Length];
			for (int i = 0; i < music.Length; i++)
				audio.musicEntrties[i] = new AudioDatabase.MusicEntry { type = music[i], extension = Audio.Extension.ogg, androidMusicCutsExtension = Audio.Extension.ogg, androidMusicCutsPrefix = "cut", androidMusicCutsNumber = 4, sourcePrefab = Source(music[i].ToString(), 60f, true), singSections = new System.Collections.Generic.List<AudioDatabase.SingSection>() };
			SoundType[] sounds = (SoundType[])Enum.GetValues(typeof(SoundType));
			audio.soundEntrties = new AudioDatabase.SoundEntry[sounds.Length];
			for (int i = 0; i < sounds.Length; i++)
				audio.soundEntrties[i] = new AudioDatabase.SoundEntry { type = sounds[i], extension = Audio.Extension.wav, sourcePrefab = Source(sounds[i].ToString(), 0.5f, false) };
			VoiceType[] voices = (VoiceType[])Enum.GetValues(typeof(VoiceType));
			audio.voiceEntrties = new AudioDatabase.VoiceEntry[voices.Length];
			for (int i = 0; i < voices.Length; i++)
				audio.voiceEntrties[i] = new AudioDatabase.VoiceEntry { type = voices[i], eqvivalentSoundType = voices[i] == VoiceType.BallKilled ? SoundType.Game_Die_01 : voices[i] == VoiceType.BallBorn ? SoundType.Game_Blob_Reveal_01 : SoundType.None, extension = Audio.Extension.wav, sourcePrefab = Source(voices[i].ToString(), 1f, false), clipSize = 1f, minPitch = 0.9f, maxPitch = 1.1f };
			return audio;
		}

		static AudioSource Source(string name, float seconds, bool loop)
		{
			AudioSource source = Make<AudioSource>(name);
			// The clip length in samples is seconds times 22050, mono at 22050 Hz. A 60 second
			// music clip gets 1,323,000 samples and a half-second sound gets 11,025.
			source.clip = AudioClip.Create(name, (int)(seconds * 22050), 1, 22050, false);
			source.loop = loop;
			// With this off, instantiating a source prefab starts no sound on its own.
			source.playOnAwake = false;
			source.gameObject.AddComponent<ClipNameHolder>().ClipName = name;
			return source;
		}
	}
}
