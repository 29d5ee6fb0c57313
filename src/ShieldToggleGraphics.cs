/*
 * Drives one shield-pack toggle. On enable it looks up the pack's coin price from the config using
 * shieldValue and displays it. Every toggle change runs ChangeGraphicsForUseButton, which compares
 * the saved coin total with that price. When coins are short, it opens the popup (only when
 * switching on) and forces the toggle off. Otherwise it swaps the sprites and colours between
 * normal and active states and reports the pack to the game controller.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

[RequireComponent(typeof(Toggle))]
public class ShieldToggleGraphics : MenuPanel
{

    public int shieldValue;

    [HideInInspector]
    public Toggle toggle;

    [HideInInspector]
    public int coinValue;

    public Text coinsText;

    public Image circleGraphics;
    public Sprite normalCircleSprite;
    public Sprite activeCircleSprite;

    public Image useButtonBaseGraphics;
    public Image useButtonCheckGraphics;
    public Sprite normalUseButtonSprite;
    public Sprite activeUseButtonSprite;
    public Text useButtonText;

    public Color normalColor;
    public Color activeColor;

    public Animator shieldAnimator;

    private void OnEnable()
    {
        toggle = GetComponent<Toggle>();
        // Clearing all listeners first keeps repeated enables from stacking the handler, but it
        // also drops any listener attached elsewhere.
        toggle.onValueChanged.RemoveAllListeners();
        toggle.onValueChanged.AddListener(ChangeGraphicsForUseButton);

        // A shieldValue of 1, 2 or 3 picks the small, medium or large price. Any other value keeps
        // the previous coinValue, which is 0 on the first enable.
        if(shieldValue == 1)
        {
            coinValue = ConfigDatabase.Instance.shieldCoinsConfig.smallShieldPackCoins;
        }else if(shieldValue == 2)
        {
            coinValue = ConfigDatabase.Instance.shieldCoinsConfig.mediumShieldPackCoins;
        }else if(shieldValue == 3)
        {
            coinValue = ConfigDatabase.Instance.shieldCoinsConfig.largeShieldPackCoins;
        }
        coinsText.text = coinValue.ToString();
    }

    public void ChangeGraphicsForUseButton(bool active)
    {
        int totalCoins = SaveManager.Instance.GetTotalCollectedCoins();
        int difference = totalCoins - coinValue;

        if (difference < 0)
        {

            // Example: 40 coins against a price of 100 gives 60, which is passed to the popup
            // under "difference".
            int missingCoins = Mathf.Abs(totalCoins - coinValue);

            Hashtable hashtable = new Hashtable();
            hashtable.Add("difference", missingCoins);
            hashtable.Add("EnableBackground", true);
            
            if (active)
            {
                NotEnoughCoinsPopup.isNotEnoughOpen = true;
                GameGuiController.Instance.popupPanelManager.OpenPanel(GameGuiController.Instance.popupPanelManager.screenPrefabs[3], hashtable);
            }
            // Turning the toggle off raises onValueChanged again with false. That nested call
            // skips the popup and sets isOn to false, which is already off, so no further event
            // follows.
            toggle.isOn = false;
        }
        else
        {
            useButtonText.enabled = !active;
            useButtonCheckGraphics.enabled = active;

            if (active)
            {
                shieldAnimator.SetTrigger("WiggleTrigger");

                circleGraphics.color = activeColor;
                circleGraphics.sprite = activeCircleSprite;

                useButtonBaseGraphics.color = activeColor;
                useButtonBaseGraphics.sprite = activeUseButtonSprite;
            }
            else
            {
                circleGraphics.color = normalColor;
                circleGraphics.sprite = normalCircleSprite;

                useButtonBaseGraphics.color = normalColor;
                useButtonBaseGraphics.sprite = normalUseButtonSprite;
            }

            // Fires on both selection and deselection and passes this toggle, whose shieldValue
            // and coinValue are public.
            GameController.Instance.onShieldPackSelection.Invoke(this);
        }
    }

    private void OnDestroy()
    {
        toggle.onValueChanged.RemoveListener(ChangeGraphicsForUseButton);
    }
}
