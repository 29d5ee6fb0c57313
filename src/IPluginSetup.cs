/// <summary>
/// Implementations receive the PluginManager instance through one Setup call.
/// </summary>
public interface IPluginSetup
{
    void Setup(PluginManager pluginManager);
}
