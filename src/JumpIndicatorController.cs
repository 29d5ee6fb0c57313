using UnityEngine;
using SmartLocalization;

public class JumpIndicatorController : MonoBehaviour
{
    public JumpIndicator perfectJumpPrefab;
    public JumpIndicator missJumpPrefab;

    string perfectText;
    string missText;

    static private JumpIndicatorController instance;

    static public JumpIndicatorController Instance
    {
        get
        {
            if (object.ReferenceEquals(instance, null))
            {
                instance = FindObjectOfType<JumpIndicatorController>();
            }
            return instance;
        }
    }

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        perfectText = LanguageManager.Instance.GetTextValue("Tutorial.Indicator.Perfect");
        missText = LanguageManager.Instance.GetTextValue("Tutorial.Indicator.Miss");
    }

    public void SpawnJumpIndicator(Position position, bool perfect)
    {
        float x = position.index * ConfigDatabase.Instance.levelConfig.tileWidth +
            ConfigDatabase.Instance.levelConfig.tileWidth / 2f;
        float y = position.height * ConfigDatabase.Instance.levelConfig.tileHeight;

        JumpIndicator prefab = null;
        if (perfect) prefab = Instantiate(perfectJumpPrefab);
        else prefab = Instantiate(missJumpPrefab);
        prefab.text.text = perfect ? perfectText : missText;
        prefab.transform.SetParent(transform);
        prefab.transform.localPosition = new Vector3(x, y, 0);
        prefab.transform.localScale = Vector3.one;
        Destroy(prefab.gameObject, 2.5f);
    }
}
