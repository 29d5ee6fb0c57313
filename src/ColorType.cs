/// <summary>
/// Names colour roles for text, tiles and buttons, numbered implicitly from LevelLockedText at 0 to
/// TextVoiceMakerBlack at 24. TileBonus, at 14, sits after the button roles rather than beside the
/// other tiles.
/// </summary>
public enum ColorType
{
    LevelLockedText,
    LevelUnlockedText,
    TileEasy,
    TileMedium,
    TileHard,
    TileNeutral,
    ButtonInactive,
    ButtonGreen,
    ButtonYellow,
    ButtonBlue,
    ButtonGray,
    ButtonLightYellow,
    FloatingNumberNormal,
    FloatingNumberStar,
    TileBonus,
    Pack1,
    Pack2,
    ButtonCheckpoint,
    ButtonPurple,
    ButtonVoiceMakerGreen,
    ButtonVoiceMakerWhite,
    ButtonVoiceMakerRed,
    ButtonVoiceMakerGray,
    TextVoiceMakerOrange,
    TextVoiceMakerBlack
}
