/// <summary>
/// Sound effect identifiers with explicit values split into ranges: None at 0 as the default,
/// interface sounds from 1 to 14, in-game sounds from 61 to 76 and jump sounds from 101 to 136. The
/// values between these groups are unused, so a new sound can take a free slot in its range without
/// renumbering the others.
/// </summary>
public enum SoundType
{
    None = 0,

    // 1 -> 60 reserved for GUI

    Button001 = 1,
    GUI_Tap = 2,
    GUI_Reveal = 3,
    GUI_Blink_01 = 4,
	ResultsStars_01 = 5,
	ResultsStars_02 = 6,
	ResultsStars_03 = 7,
	Game_VendingMachine_Rolling = 8,
	Game_VendingMachine_Loose = 9,
	Game_VendingMachine_Win = 10,
    Firework_01 = 11,
    Firework_02 = 12,
    Firework_03 = 13,
    Firework_04 = 14,

    
    /// <summary>
    /// Game sounds start at 61, the first value past the range set aside for the GUI.
    /// </summary>
    SuccessEnd = 61,
	Game_Die_01 = 62,
	Game_BigJump_01 = 63,
    Game_PickUp_Coin_01 = 64,
    Game_Pickup_Star_01 = 65,
    Game_StartAnim_01 = 66,
    Game_EndAnim_01 = 67,
    Game_Bubbles_01 = 68,
    Game_Blob_Reveal_01 =69,
    Game_Glass_Platform_01 = 70,
    Game_Glass_Platform_Smash_01 = 71,
    Game_Jumped_Up = 72,
	Game_Coins = 73,
    Game_Checkpoint = 74,
    Game_EndAnim_asia = 75,
	Shield_break = 76,

    // 100 -> ... reserved for Game
    JumpOver01 = 101,
    JumpOver02 = 102,
    JumpOver03 = 103,
    JumpOver04 = 104,
    JumpOver05 = 105,
    JumpOver06 = 106,
    JumpOver07 = 107,
    JumpOver08 = 108,
    JumpOver09 = 109,
    JumpOver10 = 110,
    JumpOver11 = 111,
    JumpOver12 = 112,

    /// <summary>
    /// Jump-up sounds form four groups, A to D, of three each, with values 113 to 124.
    /// </summary>
    JumpUpA01 = 113,
    JumpUpA02 = 114,
    JumpUpA03 = 115,
    JumpUpB01 = 116,
    JumpUpB02 = 117,
    JumpUpB03 = 118,
    JumpUpC01 = 119,
    JumpUpC02 = 120,
    JumpUpC03 = 121,
    JumpUpD01 = 122,
    JumpUpD02 = 123,
    JumpUpD03 = 124,

    /// <summary>
    /// Twelve animal jump sounds, 125 to 136, whose names match animal members of CharacterId.
    /// </summary>
    JumpDog = 125,
    JumpDragon = 126,
    JumpGoat = 127,
    JumpHorse = 128,
    JumpMonkey = 129,
    JumpOx = 130,
    JumpPig = 131,
    JumpRabbit = 132,
    JumpRat = 133,
    JumpRooster = 134,
    JumpSnake = 135,
    JumpTiger = 136
}
