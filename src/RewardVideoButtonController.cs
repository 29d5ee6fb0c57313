/*
 * Drives a button that plays a rewarded video for coins. OnEnable wires the click, shows the last
 * collected coin amount and starts a coroutine that keeps a video loaded. A click asks
 * AdvertManager to show the video, and VideoShowed either credits the coins with a popup or
 * reports that no video was loaded.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

[RequireComponent(typeof(Button))]
public class RewardVideoButtonController : MonoBehaviour
{
    private string message;
    private string ok;
    public MenuPanel panel;
    public Text rewardText;
    private Button btn;

	public GameObject Icon;
	public Sprite icon_1;
	public Sprite icon_2;

	public GameObject Icon_gray;
	public Sprite icon_gray_1;
	public Sprite icon_gray_2;
	// Use this for initialization
	void Start () {
		// Uses the second icon pair when ChanceAdManager reports China, and the first pair
		// otherwise.
		if(ChanceAdManager.Instance.IsChina()){
		Icon.gameObject.GetComponent<Image> ().sprite = icon_2;
		Icon_gray.gameObject.GetComponent<Image> ().sprite = icon_gray_2;
		}else{
			Icon.gameObject.GetComponent<Image> ().sprite = icon_1;
			Icon_gray.gameObject.GetComponent<Image> ().sprite = icon_gray_1;
		}
	}
    private void OnEnable()
    {
        if (PlatformChecker.PlatformType == PlatformTypes.AndroidTV)
        {
            gameObject.SetActive(false);
            // Returning here skips listener setup and the polling coroutine on AndroidTV.
            return;
        }

        btn = GetComponent<Button>();
        ok = LanguageManager.Instance.GetTextValue("Popup.Generic.Ok");
        message = LanguageManager.Instance.GetTextValue("Popup.Generic.RewardVideoSucces");
        // Clearing listeners first stops repeated enables from stacking click handlers, so one
        // click shows one video.
        btn.onClick.RemoveAllListeners();
        btn.onClick.AddListener(() => OnClick());
        if (rewardText != null && SaveManager.Instance != null)
        {
            rewardText.text = string.Format("{0}", SaveManager.Instance.GetLastCollectedCoins());
        }
        StartCoroutine(AvailabilityCheck());
    }

    IEnumerator AvailabilityCheck()
    {
        bool requested = false;
        // Unity stops this coroutine when the object is deactivated, and each OnEnable starts a
        // new one.
        while (enabled)
        {
            yield return new WaitForSeconds(5.0f);
            // Every 5 seconds, a load is requested only if none is pending and no video is ready.
            // The callback clears the flag whatever the result, so a failed load is retried on a
            // later tick.
            if (!requested && !AdvertManager.Instance.IsRewardVideoLoaded())
            {
                requested = true;
                AdvertManager.Instance.LoadRewardVideo(b =>
                {
                    requested = false;
                });
            }
        }
    }
    
    void OnClick()
    {
		MenuController.Instance.UmengEvent("OnclickFreeCoin");
        AdvertManager.Instance.ShowRewardVideo(VideoShowed);
    }

    void VideoShowed(AdvertManager.VideoFinishedResult res, int amount)
    {
        // Starts loading the next video, whatever the result of this one.
        AdvertManager.Instance.LoadRewardVideo(null);
        if (res == AdvertManager.VideoFinishedResult.Completed)
        {
            SaveManager.Instance.AddCoinsOutsideOfStage(amount);
            SaveManager.Instance.SetLastCoins(amount);
            if (rewardText != null)
            {
                rewardText.text = string.Format("{0}", SaveManager.Instance.GetLastCollectedCoins());
            }
            panel.RefreshCoins();
            // message is a format string whose {0} receives the coin amount; the single green OK
            // button closes the popup.
            panel.MenuSystem.ShowPopupMessage(MessagePopup.IconType.Coins, string.Format(message, amount), 1, new[] { Color.green }, new[] { ok },
                index =>
                {
                    MenuController.Instance.MenuSystem.popupLayer.CloseCurrent();
                }
			);
        }
        else if (res == AdvertManager.VideoFinishedResult.NotLoaded)
        {
            // A missing video is handed to MenuSystem.WaitLoadAd; other results change nothing
            // here.
            panel.MenuSystem.WaitLoadAd();
        }
    }
}
