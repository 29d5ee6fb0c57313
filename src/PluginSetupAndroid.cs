/*
 * Configures the plugin manager for Android. It installs a Google Play game platform with its
 * leaderboards and achievements, a Google Play microtransactions object with its products, and an
 * analytics object. Each registration pairs an enum member's name, taken with ToString(), with a
 * platform-side identifier string. Setup runs the steps in a fixed order, and each step replaces
 * the matching property on the manager. Some steps write through PluginManager.Instance and others
 * through the pluginManager argument, so the code expects both to be the same object.
 */
using UnityEngine;

/// <summary>
/// PluginSetupEditor implements the same interface with editor and mock objects.
/// </summary>
public class PluginSetupAndroid : IPluginSetup
{
    public void Setup(PluginManager pluginManager)
    {
        // The game platform step adds its leaderboards through PluginManager.Instance right after
        // assigning the platform on the argument, so the manager must already be the singleton
        // when Setup runs.
        SetupGamePlatform(pluginManager);
        // Replaces any earlier Microtransactions value with a new Google Play object and fills its
        // product list.
        SetupMicrotranzactions(pluginManager);
        // Analytics gets a MockAnalytics object directly, with no event registrations.
        pluginManager.Analytics = new MockAnalytics();
        SetupCloudSave(pluginManager);
    }
	
	/// <summary>
	/// Builds a Google Play analytics object and maps GooglePlayEvents member names to event
	/// identifier strings. Because the key is the enum member's ToString(), renaming a member
	/// changes the key registered here.
	/// </summary>
	private void SetupAnalyitcs(PluginManager pluginManager)
	{
		GooglePlayAnalyitcs googleAnalytics = new GooglePlayAnalyitcs();
		// The first argument is the lookup key and the second the identifier handed to the
		// analytics object; the two must stay paired line by line.
		googleAnalytics.AddEvent(GooglePlayEvents.DailyChallengeReward.ToString(), "EVENT_ID_DAILY_CHALLENGE_REWARD");
		googleAnalytics.AddEvent(GooglePlayEvents.DoubleCoinSucceeded.ToString(), "EVENT_ID_DOUBLE_COIN_SUCCEEDED");
		googleAnalytics.AddEvent(GooglePlayEvents.OfferWallCompleted.ToString(), "EVENT_ID_OFFER_WALL_COMPLETED");
		googleAnalytics.AddEvent(GooglePlayEvents.CoinsPurchased.ToString(), "EVENT_ID_COINS_PURCHASED");
		googleAnalytics.AddEvent(GooglePlayEvents.CharacterSpinned.ToString(), "EVENT_ID_CHARACTER_SPINNED");
		googleAnalytics.AddEvent(GooglePlayEvents.CheckpointUsed.ToString(), "EVENT_ID_CHECKPOINT_USED");
		googleAnalytics.AddEvent(GooglePlayEvents.SongPurchased.ToString(), "EVENT_ID_SONG_PURCHASED");
		googleAnalytics.AddEvent(GooglePlayEvents.InterstitialAppeared.ToString(), "EVENT_ID_INTERSTITIAL_APPEARED");
		googleAnalytics.AddEvent(GooglePlayEvents.RewardedVideoWatched.ToString(), "EVENT_ID_REWARDED_VIDEO_WATCHED");
		// Each of the four tutorials has its own success event and identifier.
		googleAnalytics.AddEvent(GooglePlayEvents.Tutorial1Succeeded.ToString(), "EVENT_ID_TUTORIAL1_SUCCEEDED");
		googleAnalytics.AddEvent(GooglePlayEvents.Tutorial2Succeeded.ToString(), "EVENT_ID_TUTORIAL2_SUCCEEDED");
		googleAnalytics.AddEvent(GooglePlayEvents.Tutorial3Succeeded.ToString(), "EVENT_ID_TUTORIAL3_SUCCEEDED");
		googleAnalytics.AddEvent(GooglePlayEvents.Tutorial4Succeeded.ToString(), "EVENT_ID_TUTORIAL4_SUCCEEDED");
		// Stage and daily challenge outcomes each have separate success and failure events.
		googleAnalytics.AddEvent(GooglePlayEvents.StageSucceeded.ToString(), "EVENT_ID_STAGE_SUCCEEDED");
		googleAnalytics.AddEvent(GooglePlayEvents.StageFailed.ToString(), "EVENT_ID_STAGE_FAILED");
		googleAnalytics.AddEvent(GooglePlayEvents.DailyChallengeSucceeded.ToString(), "EVENT_ID_DAILY_CHALLENGE_SUCCEEDED");
		googleAnalytics.AddEvent(GooglePlayEvents.DailyChallengeFailed.ToString(), "EVENT_ID_DAILY_CHALLENGE_FAILED");
		googleAnalytics.AddEvent(GooglePlayEvents.StarsEarned.ToString(), "EVENT_ID_STARS_EARNED");
		// The object is assigned only after every event is added, so the manager never holds a
		// partly filled analytics object.
		pluginManager.Analytics = googleAnalytics;
	}
	
	private static void SetupCloudSave(PluginManager pluginManager)
	{
	}

	/// <summary>
	/// Creates the store object and assigns it to the singleton, then registers products by reading
	/// it back from pluginManager. The products land on the new object only when pluginManager is
	/// PluginManager.Instance.
	/// </summary>
	private static void SetupMicrotranzactions(PluginManager pluginManager)
	{
		string key = "GOOGLE_PLAY_LICENSE_PUBLIC_KEY";
		GoogleMicrotransactions googlePlayMicrotransactions = new GoogleMicrotransactions();
		// The string held in key becomes the object's public key before the object is handed to
		// the manager.
		googlePlayMicrotransactions.publicKey = key;
		PluginManager.Instance.Microtransactions = googlePlayMicrotransactions;
		// Each product is keyed by an enum member name and paired with a store product identifier;
		// these first six keys come from Products.
		pluginManager.Microtransactions.AddProduct(Products.RemoveAds.ToString(), "com.zalderex.impossiball.noads");
		pluginManager.Microtransactions.AddProduct(Products.UnlockAll.ToString(), "com.zalderex.impossiball.unlockall");
		pluginManager.Microtransactions.AddProduct(Products.SmallCoinPack.ToString(), "com.zalderex.impossiball.smallcoinpack");
		pluginManager.Microtransactions.AddProduct(Products.MediumCoinPack.ToString(), "com.zalderex.impossiball.mediumcoinpack");
		pluginManager.Microtransactions.AddProduct(Products.LargeCoinPack.ToString(), "com.zalderex.impossiball.largecoinpack");
		pluginManager.Microtransactions.AddProduct(Products.FreeCheckpoints.ToString(), "com.zalderex.impossiball.freecheckpoints");
        // From here on the keys are CharacterId member names, so renaming a character member
        // changes the key registered for its product.
        pluginManager.Microtransactions.AddProduct(CharacterId.Chloe.ToString(), "com.zalderex.impossiball.char01");
        pluginManager.Microtransactions.AddProduct(CharacterId.Flex.ToString(), "com.zalderex.impossiball.char02");
        pluginManager.Microtransactions.AddProduct(CharacterId.Kid.ToString(), "com.zalderex.impossiball.char03");
        pluginManager.Microtransactions.AddProduct(CharacterId.Robo.ToString(), "com.zalderex.impossiball.char04");
        pluginManager.Microtransactions.AddProduct(CharacterId.Emo.ToString(), "com.zalderex.impossiball.char05");
        pluginManager.Microtransactions.AddProduct(CharacterId.Joshua.ToString(), "com.zalderex.impossiball.char06");
        pluginManager.Microtransactions.AddProduct(CharacterId.Lucy.ToString(), "com.zalderex.impossiball.char07");
        pluginManager.Microtransactions.AddProduct(CharacterId.Atom.ToString(), "com.zalderex.impossiball.char08");
        pluginManager.Microtransactions.AddProduct(CharacterId.Mia.ToString(), "com.zalderex.impossiball.char09");
        pluginManager.Microtransactions.AddProduct(CharacterId.Daddy.ToString(), "com.zalderex.impossiball.char10");
        pluginManager.Microtransactions.AddProduct(CharacterId.Tito.ToString(), "com.zalderex.impossiball.char11");
        pluginManager.Microtransactions.AddProduct(CharacterId.Big.ToString(), "com.zalderex.impossiball.char12");
        // Every identifier string is registered exactly as written; only its pairing with the enum
        // member on the same line matters.
        pluginManager.Microtransactions.AddProduct(CharacterId.Rat.ToString(), "com.zalderex.impossiball.char20");
        pluginManager.Microtransactions.AddProduct(CharacterId.Ox.ToString(), "com.zalderex.impossiball.char21");
        pluginManager.Microtransactions.AddProduct(CharacterId.Tiger.ToString(), "com.zalderex.impossiball.char22");
        pluginManager.Microtransactions.AddProduct(CharacterId.Rabbit.ToString(), "com.zalderex.impossiball.char23");
        pluginManager.Microtransactions.AddProduct(CharacterId.Dragon.ToString(), "com.zalderex.impossiball.char24");
        pluginManager.Microtransactions.AddProduct(CharacterId.Snake.ToString(), "com.zalderex.impossiball.char25");
        pluginManager.Microtransactions.AddProduct(CharacterId.Horse.ToString(), "com.zalderex.impossiball.char26");
        pluginManager.Microtransactions.AddProduct(CharacterId.Goat.ToString(), "com.zalderex.impossiball.char27");
        pluginManager.Microtransactions.AddProduct(CharacterId.Monkey.ToString(), "com.zalderex.impossiball.char28");
        pluginManager.Microtransactions.AddProduct(CharacterId.Rooster.ToString(), "com.zalderex.impossiball.char29");
        pluginManager.Microtransactions.AddProduct(CharacterId.Dog.ToString(), "com.zalderex.impossiball.char30");
        pluginManager.Microtransactions.AddProduct(CharacterId.Pig.ToString(), "com.zalderex.impossiball.char31");
	}

	/// <summary>
	/// Creates the Google Play platform, then registers three leaderboards and the achievements,
	/// each keyed by an enum member name.
	/// </summary>
	private static void SetupGamePlatform(PluginManager pluginManager)
	{
		// This assignment must come before the Add calls below, which act on whatever GamePlatform
		// holds at that moment.
		pluginManager.GamePlatform = new GooglePlayPlatform();
		
		// The platform was assigned on pluginManager but leaderboards are added through
		// PluginManager.Instance, which relies on both naming the same manager.
		PluginManager.Instance.GamePlatform.AddLeaderboard(Leaderboards.Attempts.ToString(), "LEADERBOARD_ID_ATTEMPTS");
		PluginManager.Instance.GamePlatform.AddLeaderboard(Leaderboards.DailyChallengeRank.ToString(), "LEADERBOARD_ID_DAILY_CHALLENGE_RANK");
		PluginManager.Instance.GamePlatform.AddLeaderboard(Leaderboards.CompletedLevels.ToString(), "LEADERBOARD_ID_COMPLETED_LEVELS");

		// Achievements come in tiers per counter: jumps, deaths by spikes, jumps over spikes,
		// jumps up and games played, each at rising thresholds.
		pluginManager.GamePlatform.AddAchievement(Achievements.Jump200.ToString(), "ACHIEVEMENT_ID_JUMP200");
		pluginManager.GamePlatform.AddAchievement(Achievements.Jump500.ToString(), "ACHIEVEMENT_ID_JUMP500");
		pluginManager.GamePlatform.AddAchievement(Achievements.Jump1000.ToString(), "ACHIEVEMENT_ID_JUMP1000");
		pluginManager.GamePlatform.AddAchievement(Achievements.Jump5000.ToString(), "ACHIEVEMENT_ID_JUMP5000");
		pluginManager.GamePlatform.AddAchievement(Achievements.Jump10000.ToString(), "ACHIEVEMENT_ID_JUMP10000");
		pluginManager.GamePlatform.AddAchievement(Achievements.DieBySpikes50.ToString(), "ACHIEVEMENT_ID_DIE_BY_SPIKES50");
		pluginManager.GamePlatform.AddAchievement(Achievements.DieBySpikes100.ToString(), "ACHIEVEMENT_ID_DIE_BY_SPIKES100");
		pluginManager.GamePlatform.AddAchievement(Achievements.DieBySpikes200.ToString(), "ACHIEVEMENT_ID_DIE_BY_SPIKES200");
		pluginManager.GamePlatform.AddAchievement(Achievements.DieBySpikes500.ToString(), "ACHIEVEMENT_ID_DIE_BY_SPIKES500");
		pluginManager.GamePlatform.AddAchievement(Achievements.DieBySpikes1000.ToString(), "ACHIEVEMENT_ID_DIE_BY_SPIKES1000");
		pluginManager.GamePlatform.AddAchievement(Achievements.JumpOverSpikes10.ToString(), "ACHIEVEMENT_ID_JUMP_OVER_SPIKES10");
		pluginManager.GamePlatform.AddAchievement(Achievements.JumpOverSpikes20.ToString(), "ACHIEVEMENT_ID_JUMP_OVER_SPIKES20");
		pluginManager.GamePlatform.AddAchievement(Achievements.JumpOverSpikes50.ToString(), "ACHIEVEMENT_ID_JUMP_OVER_SPIKES50");
		pluginManager.GamePlatform.AddAchievement(Achievements.JumpOverSpikes100.ToString(), "ACHIEVEMENT_ID_JUMP_OVER_SPIKES100");
		pluginManager.GamePlatform.AddAchievement(Achievements.JumpOverSpikes500.ToString(), "ACHIEVEMENT_ID_JUMP_OVER_SPIKES500");
		pluginManager.GamePlatform.AddAchievement(Achievements.JumpUp100.ToString(), "ACHIEVEMENT_ID_JUMP_UP100");
		pluginManager.GamePlatform.AddAchievement(Achievements.JumpUp200.ToString(), "ACHIEVEMENT_ID_JUMP_UP200");
		pluginManager.GamePlatform.AddAchievement(Achievements.JumpUp500.ToString(), "ACHIEVEMENT_ID_JUMP_UP500");
		pluginManager.GamePlatform.AddAchievement(Achievements.JumpUp1000.ToString(), "ACHIEVEMENT_ID_JUMP_UP1000");
		pluginManager.GamePlatform.AddAchievement(Achievements.JumpUp5000.ToString(), "ACHIEVEMENT_ID_JUMP_UP5000");
		pluginManager.GamePlatform.AddAchievement(Achievements.PlayGame50.ToString(), "ACHIEVEMENT_ID_PLAY_GAME50");
		pluginManager.GamePlatform.AddAchievement(Achievements.PlayGame100.ToString(), "ACHIEVEMENT_ID_PLAY_GAME100");
		pluginManager.GamePlatform.AddAchievement(Achievements.PlayGame200.ToString(), "ACHIEVEMENT_ID_PLAY_GAME200");
		pluginManager.GamePlatform.AddAchievement(Achievements.PlayGame500.ToString(), "ACHIEVEMENT_ID_PLAY_GAME500");
		pluginManager.GamePlatform.AddAchievement(Achievements.PlayGame1000.ToString(), "ACHIEVEMENT_ID_PLAY_GAME1000");
		// Registers one achievement per stage, from Stage1 through Stage36, each with its own
		// identifier.
		pluginManager.GamePlatform.AddAchievement(Achievements.Stage1.ToString(), "ACHIEVEMENT_ID_STAGE1");
		pluginManager.GamePlatform.AddAchievement(Achievements.Stage2.ToString(), "ACHIEVEMENT_ID_STAGE2");
		pluginManager.GamePlatform.AddAchievement(Achievements.Stage3.ToString(), "ACHIEVEMENT_ID_STAGE3");
		pluginManager.GamePlatform.AddAchievement(Achievements.Stage4.ToString(), "ACHIEVEMENT_ID_STAGE4");
		pluginManager.GamePlatform.AddAchievement(Achievements.Stage5.ToString(), "ACHIEVEMENT_ID_STAGE5");
		pluginManager.GamePlatform.AddAchievement(Achievements.Stage6.ToString(), "ACHIEVEMENT_ID_STAGE6");
		pluginManager.GamePlatform.AddAchievement(Achievements.Stage7.ToString(), "ACHIEVEMENT_ID_STAGE7");
		pluginManager.GamePlatform.AddAchievement(Achievements.Stage8.ToString(), "ACHIEVEMENT_ID_STAGE8");
		pluginManager.GamePlatform.AddAchievement(Achievements.Stage9.ToString(), "ACHIEVEMENT_ID_STAGE9");
		pluginManager.GamePlatform.AddAchievement(Achievements.Stage10.ToString(), "ACHIEVEMENT_ID_STAGE10");
		pluginManager.GamePlatform.AddAchievement(Achievements.Stage11.ToString(), "ACHIEVEMENT_ID_STAGE11");
		pluginManager.GamePlatform.AddAchievement(Achievements.Stage12.ToString(), "ACHIEVEMENT_ID_STAGE12");
		pluginManager.GamePlatform.AddAchievement(Achievements.Stage13.ToString(), "ACHIEVEMENT_ID_STAGE13");
		pluginManager.GamePlatform.AddAchievement(Achievements.Stage14.ToString(), "ACHIEVEMENT_ID_STAGE14");
		pluginManager.GamePlatform.AddAchievement(Achievements.Stage15.ToString(), "ACHIEVEMENT_ID_STAGE15");
		pluginManager.GamePlatform.AddAchievement(Achievements.Stage16.ToString(), "ACHIEVEMENT_ID_STAGE16");
		pluginManager.GamePlatform.AddAchievement(Achievements.Stage17.ToString(), "ACHIEVEMENT_ID_STAGE17");
		pluginManager.GamePlatform.AddAchievement(Achievements.Stage18.ToString(), "ACHIEVEMENT_ID_STAGE18");
		pluginManager.GamePlatform.AddAchievement(Achievements.Stage19.ToString(), "ACHIEVEMENT_ID_STAGE19");
		pluginManager.GamePlatform.AddAchievement(Achievements.Stage20.ToString(), "ACHIEVEMENT_ID_STAGE20");
		pluginManager.GamePlatform.AddAchievement(Achievements.Stage21.ToString(), "ACHIEVEMENT_ID_STAGE21");
		pluginManager.GamePlatform.AddAchievement(Achievements.Stage22.ToString(), "ACHIEVEMENT_ID_STAGE22");
		pluginManager.GamePlatform.AddAchievement(Achievements.Stage23.ToString(), "ACHIEVEMENT_ID_STAGE23");
		pluginManager.GamePlatform.AddAchievement(Achievements.Stage24.ToString(), "ACHIEVEMENT_ID_STAGE24");
		pluginManager.GamePlatform.AddAchievement(Achievements.Stage25.ToString(), "ACHIEVEMENT_ID_STAGE25");
		pluginManager.GamePlatform.AddAchievement(Achievements.Stage26.ToString(), "ACHIEVEMENT_ID_STAGE26");
		pluginManager.GamePlatform.AddAchievement(Achievements.Stage27.ToString(), "ACHIEVEMENT_ID_STAGE27");
		pluginManager.GamePlatform.AddAchievement(Achievements.Stage28.ToString(), "ACHIEVEMENT_ID_STAGE28");
		pluginManager.GamePlatform.AddAchievement(Achievements.Stage29.ToString(), "ACHIEVEMENT_ID_STAGE29");
		pluginManager.GamePlatform.AddAchievement(Achievements.Stage30.ToString(), "ACHIEVEMENT_ID_STAGE30");
		pluginManager.GamePlatform.AddAchievement(Achievements.Stage31.ToString(), "ACHIEVEMENT_ID_STAGE31");
		pluginManager.GamePlatform.AddAchievement(Achievements.Stage32.ToString(), "ACHIEVEMENT_ID_STAGE32");
		pluginManager.GamePlatform.AddAchievement(Achievements.Stage33.ToString(), "ACHIEVEMENT_ID_STAGE33");
		pluginManager.GamePlatform.AddAchievement(Achievements.Stage34.ToString(), "ACHIEVEMENT_ID_STAGE34");
		pluginManager.GamePlatform.AddAchievement(Achievements.Stage35.ToString(), "ACHIEVEMENT_ID_STAGE35");
		pluginManager.GamePlatform.AddAchievement(Achievements.Stage36.ToString(), "ACHIEVEMENT_ID_STAGE36");
		// The Get tiers close the list: Get1, Get5, Get10 and GetAll.
		pluginManager.GamePlatform.AddAchievement(Achievements.Get1.ToString(), "ACHIEVEMENT_ID_GET1");
		pluginManager.GamePlatform.AddAchievement(Achievements.Get5.ToString(), "ACHIEVEMENT_ID_GET5");
		pluginManager.GamePlatform.AddAchievement(Achievements.Get10.ToString(), "ACHIEVEMENT_ID_GET10");
		pluginManager.GamePlatform.AddAchievement(Achievements.GetAll.ToString(), "ACHIEVEMENT_ID_GET_ALL");
	}

}
