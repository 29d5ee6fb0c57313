/// <summary>
/// Purchasable products numbered from 0 in order, so UnlockPack2 is 0 and UnlockCharacter12 is 10.
/// </summary>
public enum Products
{
    UnlockPack2,
    SmallCoinPack,
    MediumCoinPack,
    LargeCoinPack,
    RemoveAds,
    FreeCheckpoints,
    UnlockPack3,
    UnlockAll,
    UnlockAllCharacter,
    PermanentShield,
    UnlockCharacter12
}
