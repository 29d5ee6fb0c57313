/// <summary>
/// Event identifiers in blocks with explicit starting values: per-level results, then per-level
/// finishes, then gameplay and menu actions numbered on from 118. The daily variant of each level
/// block sits one value below level 1.
/// </summary>
public   enum eEvent
{
    resultOnDailyLevel = -1,
    /// <summary>
    /// resultOnLevel_N equals N minus 1, so resultOnLevel_18 is 17.
    /// </summary>
    resultOnLevel_1 = 0,
    resultOnLevel_2,
    resultOnLevel_3,
    resultOnLevel_4,
    resultOnLevel_5,
    resultOnLevel_6,
    resultOnLevel_7,
    resultOnLevel_8,
    resultOnLevel_9,
    resultOnLevel_10,
    resultOnLevel_11,
    resultOnLevel_12,
    resultOnLevel_13,
    resultOnLevel_14,
    resultOnLevel_15,
    resultOnLevel_16,
    resultOnLevel_17,
    resultOnLevel_18,

    finishedDailyLevel = 99,
    /// <summary>
    /// finishedLevel_N equals 99 plus N, so finishedLevel_18 is 117.
    /// </summary>
    finishedLevel_1 = 100,
    finishedLevel_2,
    finishedLevel_3,
    finishedLevel_4,
    finishedLevel_5,
    finishedLevel_6,
    finishedLevel_7,
    finishedLevel_8,
    finishedLevel_9,
    finishedLevel_10,
    finishedLevel_11,
    finishedLevel_12,
    finishedLevel_13,
    finishedLevel_14,
    finishedLevel_15,
    finishedLevel_16,
    finishedLevel_17,
    finishedLevel_18,

    /// <summary>
    /// Starts one value past finishedLevel_18, and the members after it count on to
    /// giu1SaveConversionFailed at 137.
    /// </summary>
    playOnLevel = 118,
    levelFailed,
    levelSuccess,

    moreGamesPressed,
    characterSelectPressed,
    dailyChallangePressed,
    optionsPressed,
    leaderboarsPressed,
    ratePressed,
    sharePressed,
    playWithCharacter,
    tryToBuyCharacter,

    slotmachinePressed,
    got100Coins,

    giu2ButtonAppeared,
    giu2ButtonPressed,
    shieldBought,
    shieldUsed,
    giu1SaveConversionSucceded,
    giu1SaveConversionFailed

}
