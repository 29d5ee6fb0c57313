/*
 * Turns Unity button input into Back, Jump, HoldDown and HoldUp events and passes each one to the
 * registered listeners in the order they were added. The listeners reach it through one shared
 * instance that is set in Awake. On each jump press it also counts whether the tap was on the left
 * or right half of the screen. Those counts are loaded from PlayerPrefs in Awake, and when the
 * game ends the busier side is reported and the counts are saved.
 */
using UnityEngine;
using System.Collections.Generic;

public class InputController : MonoBehaviour
{
    public const string JumpButton = "jump";
    public const string BackButton = "back";

    private static InputController instance;
    private bool previouslyHeldDown = false;

    public bool inputEnaled = true;

    private const string LeftTapsKey = "LeftTaps";
    private const string RightTapsKey = "RightTaps";
    private int leftTaps;
    private int rightTaps;

    LinkedList<IInputListener> inputListeners = new LinkedList<IInputListener>();

    public static InputController Instance
    {
        get
        {
            return instance;
        }
    }

    public void AddInputListener(IInputListener listener)
    {
        inputListeners.AddLast(listener);
    }

    public void RemoveInputListener(IInputListener listener)
    {
        inputListeners.Remove(listener);
    }

    void Awake()
    {
        // The last instance to run Awake wins, and Instance stays null until some Awake has run.
        instance = this;

        leftTaps = PlayerPrefs.GetInt(LeftTapsKey, 0);
        rightTaps = PlayerPrefs.GetInt(RightTapsKey, 0);
    }

    void Start()
    {
        if (GameController.Instance != null)
        {
            GameController.Instance.onGameEnded += OnGameEnded;
        }
    }

    void Update()
    {
        // Back is checked before the inputEnaled gate, so it is still reported while other input
        // is disabled.
        if (Input.GetButtonDown(BackButton))
        {
            InputOccured(InputEventType.Back);
        }

        if (!inputEnaled)
        {
            return;
        }

        if (Input.GetButtonDown(JumpButton))
        {
            TapSideStatistics(Input.mousePosition);
            InputOccured(InputEventType.Jump);
        }

        bool holdingDown = Input.GetButton(JumpButton);

        // HoldDown and HoldUp fire only on the frame where the held state changes. While input is
        // disabled previouslyHeldDown is not updated, so a release during that time produces
        // HoldUp on the first enabled frame.
        if (!previouslyHeldDown)
        {
            if (holdingDown)
            {
                InputOccured(InputEventType.HoldDown);
            }
        }
        if (previouslyHeldDown && !holdingDown)
        {
            InputOccured(InputEventType.HoldUp);
        }

        previouslyHeldDown = holdingDown;
    }

    void InputOccured(InputEventType type)
    {
        foreach (IInputListener listener in inputListeners)
        {
            // Null entries are skipped instead of throwing.
            if (listener != null) listener.InputOccured(type);
        }
    }

    void OnGameEnded(bool success)
    {
        // On Standalone this returns before saving, so the counts there are never written to
        // PlayerPrefs.
        if (PlatformChecker.PlatformType == PlatformTypes.Standalone)
            return;
        // Once 200 taps are counted, for example 120 left and 80 right, the larger side is logged
        // and both counters restart from zero; a tie logs Right.
        if (leftTaps + rightTaps >= 200)
        {
            if (leftTaps > rightTaps)
            {
                AnalyticsManager.CheckedLogEvent("TapSide_Left", null);
            }
            else
            {
                AnalyticsManager.CheckedLogEvent("TapSide_Right", null);
            }

            leftTaps = 0;
            rightTaps = 0;
        }

        PlayerPrefs.SetInt(LeftTapsKey, leftTaps);
        PlayerPrefs.SetInt(RightTapsKey, rightTaps);
        PlayerPrefs.Save();
    }

    void TapSideStatistics(Vector2 tapPoint)
    {
        // Screen.width / 2 is integer division: at a width of 1081 the split is 540, and a tap at
        // x = 540 counts as right.
        if (tapPoint.x < Screen.width / 2)
        {
            leftTaps++;
        }
        else
        {
            rightTaps++;
        }
    }

}
