using UnityEngine;

public class PluginManager : MonoBehaviour
{
    private static PluginManager instance;
    private GamePlatform gamePlatform;
    private Analytics analytics;
    private Microtransactions microtransactions;
    private CloudSave cloudSave;

    public static PluginManager Instance
    {
        get
        {
            if (ReferenceEquals(instance, null))
            {
                instance = FindObjectOfType<PluginManager>();

                if (ReferenceEquals(instance, null))
                {
                    var managerPrefab = Resources.Load<PluginManager>("Plugin Manager");
                    instance = Instantiate(managerPrefab);
                    DontDestroyOnLoad(instance.gameObject);
                    instance.Initialize();
                }
            }

            return instance;
        }
    }

    public GamePlatform GamePlatform
    {
        get
        {
            return gamePlatform;
        }

        set
        {
            gamePlatform = value;
        }
    }

    public Analytics Analytics
    {
        get
        {
            return analytics;
        }

        set
        {
            analytics = value;
        }
    }

    public Microtransactions Microtransactions
    {
        get
        {
            return microtransactions;
        }

        set
        {
            microtransactions = value;
        }
    }

    public CloudSave CloudSave
    {
        get
        {
            return cloudSave;
        }

        set
        {
            cloudSave = value;
        }
    }

    public void Initialize()
    {
        IPluginSetup pluginSetup = null;
#if UNITY_EDITOR
        pluginSetup = new PluginSetupEditor();
#elif UNITY_ANDROID
        pluginSetup = new PluginSetupAndroid();
#elif UNITY_IOS
		pluginSetup = new PluginSetupiOS();
#else
		Debug.LogError("Unknown build target");
#endif
        Debug.Assert(!ReferenceEquals(pluginSetup, null));
        pluginSetup.Setup(this);

        if (!ReferenceEquals(gamePlatform, null))
            gamePlatform.Initialize();
        
        if (!ReferenceEquals(analytics, null))
            analytics.Initialize();
        
        if (!ReferenceEquals(microtransactions, null))
            microtransactions.Initialize();
        
        if (!ReferenceEquals(cloudSave, null))
            cloudSave.Initialize();
    }
}
