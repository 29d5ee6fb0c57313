/*
 * On iOS, hides the object if the flag is set and otherwise shows it only when isChinaAd returns
 * true; other platforms always show it.
 */
using UnityEngine;

public class DisableIfIOS : MonoBehaviour {
	public bool disableEitherIfChinaOrNot = false;

	void Awake() {

		if(PlatformChecker.PlatformType == PlatformTypes.IOS) {
			if(disableEitherIfChinaOrNot) {
				gameObject.SetActive(false);
			}
			else {
				gameObject.SetActive(AdvertManager.Instance.isChinaAd());
			}
		}
		else {
			gameObject.SetActive(true);
		}

	}
}
