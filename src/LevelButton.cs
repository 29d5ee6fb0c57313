/*
 * One tile in the level-select grid. Setup fills the level number, percentage, stars, lock and max
 * marker, then starts a staggered scale-up, and a click reports the level back to LevelSelectGui.
 * Tiles start at zero scale and grow in order of level index, so later levels appear later;
 * Disappear shrinks them with a shorter stagger.
 */
using System.Collections;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class LevelButton : MonoBehaviour
{
    public Text levelNumberText;
    public Text progressText;

    public Image lockImage;
    public Image maxImage;
    public Image baseImage;
    public Image topImage;
    public Image shineImage;
    public GameObject lockObject;


    public Image[] starsActiveImage;

    private LevelSelectGui levelSelectGui;
    private Button button;
    private string levelResource;
    private int levelPackNumber = -1;
    private int levelNumber = -1;

    /// <summary>
    /// The level number sets the stagger: level 5 waits 0.6 seconds before scaling up and 0.1
    /// seconds before scaling down.
    /// </summary>
    private int AnimIndex { get { return levelNumber; } }

    public string LevelResource
    {
        get { return levelResource; }
    }

    public void Awake()
    {
        button = GetComponent<Button>();
        button.onClick.AddListener(OnClick);
        transform.localScale = Vector3.zero;
    }

    public void Setup(LevelSelectGui levelSelectGui, string levelResource, int levelPackNumber, int levelNumber,
                        int currentPoints, int totalPoints, int stars, bool locked, int precent, bool waitForAnim)
    {
        this.levelSelectGui = levelSelectGui;
        this.levelResource = levelResource;
        this.levelPackNumber = levelPackNumber;
        this.levelNumber = levelNumber;
        // Example: pack 2 with 10 stages per pack and level 0 shows 2 * 10 + 0 + 1 = 21.
        this.levelNumberText.text = ((levelPackNumber * ConfigDatabase.Instance.stagesInPack) + levelNumber + 1).ToString();
        this.progressText.text = string.Format("{0}%", precent);
        SetStars(stars);
        SetLocked(locked);
        // The max marker shows once collected points reach the total.
        SetMax(currentPoints >= totalPoints);

        this.StartCoroutine(ScaleUp(waitForAnim));
    }

    /// <summary>
    /// Grows 6 units per second on each axis and stops once the squared length reaches 3, when each
    /// axis is about 1 (3 * 1 * 1 = 3), then snaps to one. Every tile then calls
    /// SetButtonsInteractable and plays the click clip at master volume.
    /// </summary>
    private IEnumerator ScaleUp(bool waitForAnim)
    {
        transform.localScale = Vector3.zero;
        if (waitForAnim)
        {
            yield return new WaitForSeconds(1.0f);
        }
        yield return new WaitForSeconds(AnimIndex * 0.12f);
        Vector3 scale = Vector3.zero;
        while (scale.sqrMagnitude < 3 && scale.x >= 0)
        {
            scale += Vector3.one * Time.deltaTime * 6;
            transform.localScale = scale;
            yield return null;
        }
        transform.localScale = Vector3.one;
        levelSelectGui.SetButtonsInteractable();

        levelSelectGui.audioSrc.PlayOneShot(levelSelectGui.audioSrc.clip, SaveManager.Instance.MasterVolume);
    }

    public void Disappear(bool wait = false)
    {
        // Stopping coroutines cancels any scale-up still running, so it cannot fight the shrink.
        StopAllCoroutines();
        StartCoroutine(ScaleDown(wait));
    }

    private IEnumerator ScaleDown(bool wait)
    {
        if (wait)
        {
            yield return new WaitForSeconds(1.0f);
        }
        yield return new WaitForSeconds(AnimIndex * 0.02f);
        Vector3 scale = transform.localScale;
        // Shrinks until the squared length falls below 0.01, about 0.058 per axis, or x reaches
        // zero, then snaps to zero.
        while (scale.sqrMagnitude > 0.01f && scale.x > 0)
        {
            scale -= Vector3.one * Time.deltaTime * 6;
            transform.localScale = scale;
            yield return null;
        }
        transform.localScale = Vector3.zero;
    }

    private void SetMax(bool max)
    {
        maxImage.gameObject.SetActive(max);
    }

    private void SetLocked(bool locked)
    {
        lockObject.SetActive(locked);
        // Disabling the Button component means a locked tile ignores clicks.
        button.enabled = !locked;
    }

    /// <summary>
    /// Activates the first stars images. A count above the array length activates all; zero or less
    /// activates none.
    /// </summary>
    public void SetStars(int stars)
    {
        for (int i = 0; i < starsActiveImage.Length; i++)
        {
            starsActiveImage[i].gameObject.SetActive(i < stars);
        }
    }

    public void OnClick()
    {
        levelSelectGui.packWhereSelection = levelPackNumber;
        levelSelectGui.OnLevelButtonClicked(levelResource, levelPackNumber, levelNumber, transform);
    }


    private ColorType GetColorForPack(int pack)
    {
        switch (pack)
        {
            case 0:
                return ColorType.Pack1;

            case 1:
                return ColorType.Pack2;

            default:
                return ColorType.ButtonGreen;
        }
    }
}
