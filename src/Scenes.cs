// Enum indices are important and can NOT be changed
public enum Scenes
{
    /// <summary>
    /// Later members count up from 1, so RandomMenu is 7 and no member is 0.
    /// </summary>
    Init = 1,
    MainMenu,
    Loading,
    Ingame,
    EditorMenu,
    TerrainEditor,
    RandomMenu
}
