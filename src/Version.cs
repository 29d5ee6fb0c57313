using UnityEngine;

public class Version
{
    public const string SaveDataVersion = "1";
    public const string SerializedLevelDataVersion = "1";
}
