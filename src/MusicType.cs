/// <summary>
/// Music track identifiers with explicit values grouped by range, and no member is 0, so
/// default(MusicType) names no track. Numeric order does not follow name order: Ingame061 is 32,
/// ahead of Ingame041 at 33.
/// </summary>
public enum MusicType
{
    Menu001 = 1,
    Tutorial100 = 11,
    Tutorial140 = 12,
    IngameBeat = 20,
    Ingame001 = 21,
    Ingame002 = 22,
    Ingame003 = 23,
    Ingame011 = 24,
    Ingame012 = 25,
    Ingame013 = 26,
    Ingame021 = 27,
    Ingame022 = 28,
    Ingame023 = 29,
    Ingame031 = 30,
    Ingame051 = 31,
    Ingame061 = 32,
    Ingame041 = 33,
    Ingame042 = 34,
    Ingame043 = 35,
    SampleBeat = 913,
    Sample00 = 914,
    Sample01 = 915,
    Sample02 = 916,
    Sample03 = 917,
    Sample04 = 918
}
