/*
 * Spawns short-lived perfect or miss indicators as children of this object, placed at a tile's
 * position. Their texts are read from localization in Start. The instance comes from Awake or, if
 * Instance is read first, from a search of the scene.
 */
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
        // x centres the indicator on the tile: index 3 with a tileWidth of 100 gives 300 + 50 =
        // 350. y is height times tileHeight.
        float x = position.index * ConfigDatabase.Instance.levelConfig.tileWidth +
            ConfigDatabase.Instance.levelConfig.tileWidth / 2f;
        float y = position.height * ConfigDatabase.Instance.levelConfig.tileHeight;

        JumpIndicator indicator = null;
        if (perfect) indicator = Instantiate(perfectJumpPrefab);
        else indicator = Instantiate(missJumpPrefab);
        indicator.text.text = perfect ? perfectText : missText;
        indicator.transform.SetParent(transform);
        indicator.transform.localPosition = new Vector3(x, y, 0);
        indicator.transform.localScale = Vector3.one;
        // The indicator is removed after 2.5 s at most; a game end removes it sooner through
        // JumpIndicator.
        Destroy(indicator.gameObject, 2.5f);
    }
}
