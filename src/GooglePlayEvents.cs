/// <summary>
/// Event identifiers numbered implicitly from DailyChallengeReward at 0 to StarsEarned at 17, with
/// the four tutorial events taking the consecutive values 9 to 12.
/// </summary>
public enum GooglePlayEvents
{
    DailyChallengeReward,
    DoubleCoinSucceeded,
    OfferWallCompleted,
    CoinsPurchased,
    CharacterSpinned,
    CheckpointUsed,
    SongPurchased,
    InterstitialAppeared,
    RewardedVideoWatched,
    Tutorial1Succeeded,
    Tutorial2Succeeded,
    Tutorial3Succeeded,
    Tutorial4Succeeded,
    StageSucceeded,
    StageFailed,
    DailyChallengeSucceeded,
    DailyChallengeFailed,
    StarsEarned
}
