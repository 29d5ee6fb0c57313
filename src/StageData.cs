/// <summary>
/// Names a stage's level resource and its pack and level numbers, which default to -1 when not
/// given. CheckForLevelPackUnlock returns early on negative numbers. ToString formats all three for
/// logging.
/// </summary>
public class StageData
{
    // name of the level resource to load
    public string levelResource;

    // levelpack and number of level in the pack
    public int levelPackNumber;
    public int levelNumber;

    public StageData()
    {
        this.levelResource = string.Empty;
        this.levelPackNumber = -1;
        this.levelNumber = -1;
    }

    public StageData(string levelResource)
    {
        this.levelResource = levelResource;
        this.levelPackNumber = -1;
        this.levelNumber = -1;
    }

    public StageData(string levelResource, int levelPackNumber, int levelNumber)
    {
        this.levelResource = levelResource;
        this.levelPackNumber = levelPackNumber;
        this.levelNumber = levelNumber;
    }

    public override string ToString()
    {
        return string.Format(
            "pack: {0} level: {1}, data: {2}",
            levelPackNumber,
            levelNumber,
            levelResource
        );
    }
}
