/*
 * Fills the stage header from SmartLocalization strings. A normal stage shows its pack name, stage
 * number and try count as a localized ordinal; a daily challenge shows its title and try count.
 * Start blanks all three texts.
 */
using UnityEngine;

using UnityEngine.UI;

using SmartLocalization;

public class StageInfo : MonoBehaviour
{

    public Text packNameText;
    public Text stageNumberText;
    public Text triesText;

    public Animator animator;

    public void Start()
    {
        packNameText.text = string.Empty;
        stageNumberText.text = string.Empty;
        triesText.text = string.Empty;
    }

    public void ShowForStage(int packNumber, int stageNumber, int triesNumber)
    {
        LanguageManager lm = SmartLocalization.LanguageManager.Instance;
        string lCode = lm.CurrentlyLoadedCulture.languageCode;
        // Pack names use one-based keys, so pack 0 reads Stagepack.1.
        packNameText.text = lm.GetTextValue("Stagepack." + (packNumber + 1));
        stageNumberText.text = string.Format(lm.GetTextValue("StageInfo.Stage"), stageNumber);
        // The try count becomes an ordinal word in the loaded culture's language and is placed
        // into the localized Tries format.
        triesText.text = string.Format(lm.GetTextValue("StageInfo.Tries"),
                                        NumberToOrdinal.ToOrdinal(triesNumber, lCode));
    }

    public void ShowForDaily(int triesNumber)
    {
        LanguageManager lm = SmartLocalization.LanguageManager.Instance;
        string lCode = lm.CurrentlyLoadedCulture.languageCode;
        packNameText.text = string.Empty;
        stageNumberText.text = lm.GetTextValue("StageInfo.DailyChallenge");
        triesText.text = string.Format(lm.GetTextValue("StageInfo.Tries"),
                                        NumberToOrdinal.ToOrdinal(triesNumber, lCode));
    }

    public void Hide()
    {
        // If setting the trigger throws, the animator's GameObject is deactivated, so the header
        // still disappears.
        try
        {
            animator.SetTrigger("hide");
        }
        catch (System.Exception)
        {
            animator.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Clears the pack and tries texts and leaves stageNumberText as it was.
    /// </summary>
    public void ShowForTutorial(string message)
    {
        packNameText.text = string.Empty;
        triesText.text = string.Empty;
    }

    internal void ShowEmpty()
    {
        packNameText.text = string.Empty;
        stageNumberText.text = string.Empty;
        triesText.text = string.Empty;
    }
}
