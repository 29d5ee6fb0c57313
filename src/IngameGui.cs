/*
 * Runs the in-game overlay for a normal stage, a daily challenge or the tutorial. Start caches
 * references and localized difficulty labels, then subscribes to GameController's initialization.
 * OnGameInitialized registers for input, play-stats, lane, start, shield and end events and lays
 * out the panels for the current mode. Before play, shield toggles change only a local coin count;
 * SaveManager charges the coins when play is pressed or the panel is hidden. During play, stat
 * changes refresh the percentage, each lane type's label appears once, and jumps can show a tap
 * circle. Returning to the menu waits on the animator before activating the level.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;

public class IngameGui : MenuPanel, IInputListener
{
    public ProgressBar progressBar;
    public DifficultyArrow difficutlyArrow;

    /// <summary>
    /// Reference to the coins panel, which is hidden during the tutorial
    /// </summary>
    public GameObject coinsProgress;
    public Text coinsText;
    public Text nowCollectedCoins;

    public DailyProgressPercent dailyProgress;

    public Text percentText;

    public StageInfo stageInfo;
    /// <summary>
    /// Dobozban megjelenitett ingame tutorial szoveg
    /// </summary>
    public TutorialMessage tutorialMessage;

    /// <summary>
    /// Tutorial segitseg controllerhasznalathoz
    /// </summary>
    public GameObject tutorialControllerHelp;

    public TapCircle tapCircle;

    public IngameMenuButton menuButton;
    public IngameMenuButton playButton;
    private Button playButtonButton;

    public GameObject shieldPanel;
    public Text shield;

    /// <summary>
    /// Taken from GameController in Start; its Text and BigPercent components become percentText
    /// and percentAnim, so any Inspector value of percentText is replaced there.
    /// </summary>
    private BigPercent percentInBackground;

    /// <summary>
    /// Zoldben a nagy csillagos play gomb
    /// </summary>
    public GameObject bigPlayBtn;

    /// <summary>
    /// Coin count shown in coinsText. It is reloaded from SaveManager on enable and on
    /// initialization, then raised or lowered by shield selection without saving anything.
    /// </summary>
    private int totalCoins;
    /// <summary>
    /// Price of the last selected shield pack; ButtonPlayGame and ButtonHidePanelBeforePlay charge
    /// it only while the shield panel is active.
    /// </summary>
    private int currentSelectedShieldCoinValue;

    //to the tapcircle
    private Canvas canvas;

    /// <summary>
    /// Copied from SaveManager during initialization; while false, InputOccured never shows the tap
    /// circle.
    /// </summary>
    private bool needTapIndicator;

    private BigPercent percentAnim;

    public GameObject inputBlockerForShields;

    public List<Toggle> shields = new List<Toggle>();

    /// <summary>
    /// Lane types whose label has already been shown; this class never clears it, so each type
    /// appears at most once while this component exists.
    /// </summary>
    private HashSet<LaneType> previouslaneDifficulties = new HashSet<LaneType>();

    /// <summary>
    /// Filled with localized text in Start and picked by UpdateDifficultyArrow.
    /// </summary>
    private string easyString = string.Empty;
    private string mediumString = string.Empty;
    private string hardString = string.Empty;
    private string bonusString = string.Empty;

    private void Start()
    {
        // percentInBackground must be fetched before its Text and BigPercent components are read
        // two lines below.
        percentInBackground = GameController.Instance.percentInBackground;
        canvas = GetComponentInParent<Canvas>();
        tapCircle.gameObject.SetActive(false);
        percentText = percentInBackground.GetComponent<Text>();
        percentAnim = percentInBackground.GetComponent<BigPercent>();
        bigPlayBtn.SetActive(false);
        // The big play button stays hidden for the first second and then appears.
        this.StartCoroutine(EnablePlayAfter(1f));

        // The rest of the setup waits for this event, because it needs the controllers and play
        // stats that GameController provides.
        GameController.Instance.onInitialized += OnGameInitialized;

        easyString = SmartLocalization.LanguageManager.Instance.GetTextValue("Difficulty.Easy");
        mediumString = SmartLocalization.LanguageManager.Instance.GetTextValue("Difficulty.Medium");
        hardString = SmartLocalization.LanguageManager.Instance.GetTextValue("Difficulty.Hard");
        bonusString = SmartLocalization.LanguageManager.Instance.GetTextValue("Difficulty.Bonus");
    }

    private IEnumerator EnablePlayAfter(float v)
    {
        yield return new WaitForSeconds(v);
        bigPlayBtn.SetActive(true);
    }

    private void OnEnable()
    {
        // Re-reading the saved total drops any shield deduction still held in totalCoins when the
        // panel is enabled again.
        totalCoins = SaveManager.Instance.GetTotalCollectedCoins();
        RefreshCoinsDisplayOnly();

        //reset shields
        shields.ForEach(t => t.interactable = true);
    }

    private void OnGameInitialized()
    {

        GameController.Instance.inputController.AddInputListener(this);
        // Assigned, not added, so any earlier handler on onPlayStatsChanged is replaced by
        // Refresh.
        GameController.Instance.playStatsController.onPlayStatsChanged = new System.Action(OnPlayStatsChanged);
        GameController.Instance.ballController.onLaneChange += OnLaneChange;
        GameController.Instance.onGameStarted += OnGameStarted;
        GameController.Instance.onShieldPackSelection += OnShieldPackSelection;
        GameController.Instance.onRefreshShieldCounter += OnRefreshShieldCounter;
        GameController.Instance.onGameEnded += OnGameEnded;

        totalCoins = SaveManager.Instance.GetTotalCollectedCoins();
        // The coin total from before this attempt is stored in the play stats.
        GameController.Instance.PlayStats.coinsBeforeThis = totalCoins;
        RefreshCoinsDisplayOnly();
        RefreshPercentageColor();
        RefreshPercentageProgress();
        ShowStageInfo();

        menuButton.Show();

        playButton.Show();

        tutorialMessage.gameObject.SetActive(false);
        tutorialControllerHelp.SetActive(false);

        progressBar.gameObject.SetActive(false);
        shieldPanel.gameObject.SetActive(false);
        inputBlockerForShields.SetActive(false);


        percentInBackground.gameObject.SetActive(false);


        playButtonButton = playButton.GetComponent<Button>();

        // Mode-specific layout: a normal stage shows the coin and shield panels, a daily challenge
        // also shows the coins collected this run, and the tutorial shows the message box and
        // hides the coin and progress displays.
        if (GameController.Instance.IsNormalStage)
        {
            // When the PermanentShield preference equals 1, the shield shop is skipped and three
            // free shields are granted.
            if (PlayerPrefs.GetInt("PermanentShield") != 1)
            {
                shieldPanel.SetActive(true);
            }
            else
            {
                shieldPanel.SetActive(false);
                OnThreeShield();
            }
            coinsProgress.SetActive(true);
            playButton.Show();
            nowCollectedCoins.gameObject.SetActive(false);
        }
        else if (GameController.Instance.IsDailyChallenge)
        {
            coinsProgress.SetActive(true);
            nowCollectedCoins.gameObject.SetActive(true);

        }
        else if (GameController.Instance.IsTutorial)
        {
            tutorialMessage.gameObject.SetActive(true);

            // Controller help appears only in tutorial sections up to 2 on the standalone
            // platform.
            if (GameController.Instance.tutorialData.sectionNumber <= 2 &&
                PlatformChecker.PlatformType == PlatformTypes.Standalone)
            {
                tutorialControllerHelp.SetActive(true);
            }

            coinsProgress.SetActive(false);

            dailyProgress.gameObject.SetActive(false);

            nowCollectedCoins.gameObject.SetActive(false);
        }

        needTapIndicator = SaveManager.Instance.TapIndicator;
    }

    /// <summary>
    /// Applies a pack toggle to the play stats and the local coin count. Example: with 500 coins,
    /// turning on a pack priced at 100 shows 400; turning it off adds 100 back to 500. Saved coins
    /// stay untouched until play.
    /// </summary>
    private void OnShieldPackSelection(ShieldToggleGraphics shieldPack)
    {
        int value = shieldPack.shieldValue;
        int coinValue = shieldPack.coinValue;
        // The parent of the shield text is the counter panel; whether it is active decides if
        // coins are charged when play starts.
        GameObject panel = shield.transform.parent.gameObject;

        bool toggled = shieldPack.toggle.isOn;
        if (toggled)
        {
            panel.SetActive(true);
            shield.text = value.ToString();
            GameController.Instance.PlayStats.shields = value;
            GameController.Instance.PlayStats.shieldsBought = value;
            totalCoins -= coinValue;
            currentSelectedShieldCoinValue = coinValue;
        }
        else
        {
            panel.SetActive(false);
            shield.text = "0";
            GameController.Instance.PlayStats.shields = 0;
            GameController.Instance.PlayStats.shieldsBought = 0;
            totalCoins += coinValue;
        }

        RefreshCoinsDisplayOnly();
    }

    /// <summary>
    /// Grants three shields at no coin cost and shows the counter, as with a bought pack.
    /// </summary>
    private void OnThreeShield()
    {
        GameObject panel = shield.transform.parent.gameObject;
        panel.SetActive(true);
        shield.text = "3";
        GameController.Instance.PlayStats.shields = 3;
        GameController.Instance.PlayStats.shieldsBought = 3;
    }

    /// <summary>
    /// Each frame in a daily challenge, the first child of the coin panel is held at unit scale and
    /// the run's coins are written as "+N".
    /// </summary>
    private void LateUpdate()
    {
        if (GameController.Instance.IsDailyChallenge)
        {
            coinsProgress.transform.GetChild(0).transform.localScale = Vector3.one;
            nowCollectedCoins.text = "+" + GameController.Instance.PlayStats.NumberOfCoinsCollected.ToString();
        }
    }

    /// <summary>
    /// Negative counts are ignored. Any count of zero or more updates the text and raises
    /// onShieldUsed. At zero, the counter panel hides after one second.
    /// </summary>
    public void OnRefreshShieldCounter()
    {
        int life = GameController.Instance.PlayStats.shields;
        if (life >= 0)
        {
            shield.text = life.ToString();
            GameController.Instance.onShieldUsed();

            if (life == 0)
            {
                this.StartCoroutine(WaitAndDeactivate(1f, shield.transform.parent.gameObject));
            }
        }
    }

    IEnumerator WaitAndDeactivate(float duration, GameObject obj)
    {
        yield return new WaitForSeconds(duration);
        obj.SetActive(false);
    }

    /// <summary>
    /// StopAllCoroutines also cancels a pending panel hide, the delayed play button and the
    /// return-to-menu wait. On success the progress display is forced to full.
    /// </summary>
    private void OnGameEnded(bool success)
    {
        ScreenTransition.Instance.HideImmediate(0);
        StopAllCoroutines();
        if (success)
        {
            dailyProgress.SetProgress(1.0f);
        }
    }

    public override void OnWillClose()
    {
        base.OnWillClose();
        stageInfo.Hide();
        menuButton.Hide();
        // Setting Open to false starts the panel's closing animation, which
        // ButtonReturnToMainMenuAfter waits on.
        Animator.SetBool("Open", false);
        percentAnim.ScaleDown();
        playButton.Hide();
    }

    /// <summary>
    /// Hides the pre-game controls, shows the big percentage and shows the first difficulty label.
    /// </summary>
    private void OnGameStarted()
    {
        stageInfo.Hide();
        menuButton.Hide();
        percentInBackground.gameObject.SetActive(true);
        playButton.Hide();

        // Clearing the selection stops keyboard or controller submit from acting on the hidden
        // play button.
        EventSystem.current.SetSelectedGameObject(null);

        // A daily challenge takes the label from its set difficulty and treats unknown values as
        // Hard; other modes take it from the ball's height.
        if (GameController.Instance.IsDailyChallenge)
        {
            switch (GameController.Instance.dailyChallengeData.difficulty)
            {
                case DailyChallengeDifficulty.Easy:
                    UpdateDifficultyArrow(LaneType.Easy);
                    break;
                case DailyChallengeDifficulty.Medium:
                    UpdateDifficultyArrow(LaneType.Medium);
                    break;
                case DailyChallengeDifficulty.Hard:
                    UpdateDifficultyArrow(LaneType.Hard);
                    break;
                default:
                    UpdateDifficultyArrow(LaneType.Hard);
                    break;
            }
        }
        else
        {
            LaneType lt = LaneCalculator.GetDifficultyForHeight(GameController.Instance.ballController.ball.GetPosition().height,
                                                                   ConfigDatabase.Instance.levelConfig);
            UpdateDifficultyArrow(lt);
        }
    }

    private void OnLaneChange(LaneType laneType)
    {
        UpdateDifficultyArrow(laneType);
    }

    /// <summary>
    /// Shows a lane's localized label in the lane color, only the first time that lane type comes
    /// up. Example: Easy, then Medium, then Easy again shows two labels and ignores the third call.
    /// </summary>
    private void UpdateDifficultyArrow(LaneType laneType)
    {
        if (previouslaneDifficulties.Contains(laneType)) return;
        previouslaneDifficulties.Add(laneType);

        string laneTypeAsString = string.Empty;
        Color laneColor = Database.Instance.GetColor(LaneCalculator.GetColorForLaneType(laneType));

        switch (laneType)
        {
            case LaneType.Easy:
                laneTypeAsString = easyString;
                break;
            case LaneType.Medium:
                laneTypeAsString = mediumString;
                break;
            case LaneType.Hard:
                laneTypeAsString = hardString;
                break;
            case LaneType.Bonus:
                laneTypeAsString = bonusString;
                break;
            default:
                laneTypeAsString = easyString;
                break;
        }

        difficutlyArrow.ShowDifficulty(laneTypeAsString, laneColor);
    }

    private void OnPlayStatsChanged()
    {
        Refresh();
    }

    public void ButtonPausePressed()
    {
        GameController.Instance.PauseGame();
    }

    /// <summary>
    /// Starts the run. It returns early while RiseUp is sliding in a normal stage or while the
    /// not-enough-coins popup is open.
    /// </summary>
    public void ButtonPlayGame()
    {
        if (GameController.Instance.IsNormalStage)
        {
            if (RiseUp.instance.IsSliding)
                return;
        }

        if (NotEnoughCoinsPopup.isNotEnoughOpen)
        {
            return;
        }

        // Blocks the shield toggles so the selection cannot change once play begins.
        inputBlockerForShields.SetActive(true);

        if (GameController.Instance.IsNormalStage)
        {
            Animator.SetBool("Open", false);
            // Jumps straight to the start of the Closed state instead of waiting for the closing
            // transition.
            Animator.Play("Closed", 0, 0);
        }

        bigPlayBtn.SetActive(false);
        // Disabling the Button component stops further clicks on the play button.
        playButtonButton.enabled = false;

        // The active counter panel means a pack was bought or permanent shields were granted;
        // currentSelectedShieldCoinValue stays zero unless a pack was chosen.
        if (shield.transform.parent.gameObject.activeSelf)
        {
            SaveManager.Instance.ReduceCoins(currentSelectedShieldCoinValue);
        }

        //reset input
        shields.ForEach(t => t.interactable = false);
        menuButton.Hide();

        if (GameController.Instance.IsNormalStage)
        {
            // Remembers the stage as the last one played.
            SaveManager.Instance.SetLastPlayedStage(GameController.Instance.stageData.levelPackNumber,
                                                GameController.Instance.stageData.levelNumber);
        }
        playButton.Hide();

        GameController.Instance.StartGame();
    }

    /// <summary>
    /// Applies the same coin charge, toggle lock and last-stage save as ButtonPlayGame and closes
    /// the panel, but does not start the game.
    /// </summary>
    public void ButtonHidePanelBeforePlay()
    {
        if (NotEnoughCoinsPopup.isNotEnoughOpen)
        {
            return;
        }

        if (shield.transform.parent.gameObject.activeSelf)
        {
            SaveManager.Instance.ReduceCoins(currentSelectedShieldCoinValue);
        }

        //reset input
        shields.ForEach(t => t.interactable = false);

        menuButton.Hide();

        Animator.SetBool("Open", false);
        if (GameController.Instance.IsNormalStage)
        {
            SaveManager.Instance.SetLastPlayedStage(GameController.Instance.stageData.levelPackNumber,
                                                        GameController.Instance.stageData.levelNumber);
        }
        playButton.Hide();
    }

    private IEnumerator PlayAfter(float s)
    {
        yield return new WaitForSeconds(s);
        GameController.Instance.StartGame();
    }

    /// <summary>
    /// Input is turned off and the screen covered first. RiseUp slides down only outside active
    /// play.
    /// </summary>
    public void ButtonReturnToMainMenu()
    {
        GameController.Instance.inputController.inputEnaled = false;

        ScreenTransition.Instance.Cover(0);
        bigPlayBtn.SetActive(false);

        if (GameController.Instance.state != GameState.Playing)
        {
            RiseUp.instance.SlideDown();
        }

        OnWillClose();

        StartCoroutine(ButtonReturnToMainMenuAfter(0.5f));
    }

    /// <summary>
    /// Outside play, it asks GameController to return to the menu right away. During play, it kills
    /// the ball and ends here without activating the level. Otherwise it waits until the animator's
    /// current state has restarted below a normalized time of 1 and then played past 1, so the
    /// closing animation finishes before SceneLoader.ActivateLevel.
    /// </summary>
    private IEnumerator ButtonReturnToMainMenuAfter(float seconds)
    {
        if (GameController.Instance.state != GameState.Playing)
        {
            GameController.Instance.ReturnToMainMenu(false);
        }
        Logger.Log("yield break előtt");
        if (GameController.Instance.state == GameState.Playing)
        {
            GameController.Instance.KillBall();
            Logger.Log("volt yield break");
            yield break;
        }

        Logger.Log("Animator normalized time: " + Animator.GetCurrentAnimatorStateInfo(0).normalizedTime, "ff00ff");
        while (Animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 1)
        {
            yield return null;
        }
        while (true)
        {
            Logger.Log("Animator normalized time: " + Animator.GetCurrentAnimatorStateInfo(0).normalizedTime, "0000ff");
            if (Animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 1)
            {
                break;
            }
            yield return null;
        }
        SceneLoader.ActivateLevel();
    }

    /// <summary>
    /// When BeginMusicSelect returns false, OnClosedEvent runs one frame later through the
    /// coroutine.
    /// </summary>
    public void ButtonMusicSelectPressed()
    {
        if (!GameController.Instance.BeginMusicSelect())
        {
            StartCoroutine(OnClosedEventForSoundCoroutine());
        }
    }

    private IEnumerator OnClosedEventForSoundCoroutine()
    {
        yield return null;
        OnClosedEvent();
    }

    /// <summary>
    /// Example: progress 0.456 gives RoundToInt(45.6) = 46, shown as "46%". The progress fill and
    /// its color are refreshed with it.
    /// </summary>
    private void Refresh()
    {
        int percent = Mathf.RoundToInt(100.0f * GameController.Instance.PlayStats.progress);
        percentText.text = percent + "%";
        RefreshPercentageProgress();
        RefreshPercentageColor();
    }

    private void RefreshCoinsDisplayOnly()
    {
        coinsText.text = totalCoins.ToString();
    }

    /// <summary>
    /// In a normal stage the color follows the ball's current height; in a daily challenge it
    /// follows the set difficulty, with unknown values as Hard. The tutorial leaves the color
    /// unchanged.
    /// </summary>
    private void RefreshPercentageColor()
    {
        if (GameController.Instance.IsNormalStage)
        {
            int height = GameController.Instance.ballController.ball.GetPosition().height;
            dailyProgress.SetColor(Database.Instance.GetColor(
                                                LaneCalculator.GetColorForHeight(height,
                                                                                ConfigDatabase.Instance.levelConfig)));
        }
        else if (GameController.Instance.IsDailyChallenge)
        {
            ColorType ct = ColorType.TileEasy;
            switch (GameController.Instance.dailyChallengeData.difficulty)
            {
                case DailyChallengeDifficulty.Easy:
                    ct = ColorType.TileEasy;
                    break;
                case DailyChallengeDifficulty.Medium:
                    ct = ColorType.TileMedium;
                    break;
                case DailyChallengeDifficulty.Hard:
                    ct = ColorType.TileHard;
                    break;
                default:
                    ct = ColorType.TileHard;
                    break;
            }
            dailyProgress.SetColor(Database.Instance.GetColor(ct));
        }
    }

    private void RefreshPercentageProgress()
    {
        dailyProgress.SetProgress(GameController.Instance.PlayStats.progress);
    }

    /// <summary>
    /// Stage number example: pack 1, with 10 stages per pack and level number 3, gives 1 * 10 + 3 +
    /// 1 = 14. Saved tries plus one is the number of the attempt about to start.
    /// </summary>
    private void ShowStageInfo()
    {
        if (GameController.Instance.IsNormalStage)
        {
            int pack = GameController.Instance.stageData.levelPackNumber;
            int number = pack * ConfigDatabase.Instance.stagesInPack + GameController.Instance.stageData.levelNumber + 1;
            int tries = SaveManager.Instance.GetLevelProgress(pack, GameController.Instance.stageData.levelNumber).tries + 1;
            stageInfo.ShowForStage(pack, number, tries);
        }
        else if (GameController.Instance.IsDailyChallenge)
        {
            int tries = SaveManager.Instance.GetDailyChallengeProgress().tries + 1;
            stageInfo.ShowForDaily(tries);
        }
        else if (GameController.Instance.IsTutorial)
        {
        }
    }

    public void ShowTutorialStageInfo(string message)
    {
        stageInfo.ShowForTutorial(message);
    }

    public void SetTutorialMessage(string message)
    {
        tutorialMessage.message.text = message;
    }

    /// <summary>
    /// Only during play, only while the tap indicator is on and only for jumps. Example: BeatTime
    /// 1.00, JumpTime 1.04, Epsilon 0.05 gives a gap of 0.04, which is under 0.05, so the circle is
    /// green and normal-sized; a gap of 0.07 gives a red, enlarged circle.
    /// </summary>
    public void InputOccured(InputEventType inputType)
    {
        if (GameController.Instance.state != GameState.Playing)
            return;
        if (!needTapIndicator)
            return;

        if (inputType == InputEventType.Jump)
        {
            float time = GameController.Instance.ballController.BeatTime;
            float jumpTime = GameController.Instance.ballController.JumpTime;
            float epsilon = GameController.Instance.ballController.Epsilon;
            bool good = Mathf.Abs(time - jumpTime) < epsilon;
            Color color = Color.red;
            if (good)
                color = Color.green;

            tapCircle.gameObject.SetActive(true);

            // The pointer's screen position is turned into canvas-local coordinates through the
            // canvas camera, so the circle appears under the pointer.
            Vector3 mousePoint = Input.mousePosition;
            Vector2 localresult;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform,
                mousePoint, canvas.worldCamera, out localresult);
            tapCircle.transform.localPosition = localresult;
            tapCircle.Play(color, !good);
        }
    }
}
