/*
 * Fills every plugin slot with mock or editor objects, writing to PluginManager.Instance rather
 * than the pluginManager argument.
 */
using UnityEngine;

public class PluginSetupEditor : IPluginSetup
{
    public void Setup(PluginManager pluginManager)
    {
        PluginManager.Instance.Analytics = new MockAnalytics();
        PluginManager.Instance.GamePlatform = new EditorPlatform();
        PluginManager.Instance.Microtransactions = new MockMicrotransactions();
        PluginManager.Instance.CloudSave = new EditorCloudSave();
    }
}
