/*
 * Shows points as "current/total" and as a slider fill. It lights each star image whose threshold,
 * stored in that star's slider, the fill has reached, and clears the others.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProgressBar : MonoBehaviour
{
    public Text progressText;

    public Slider progressSlider;
    public Slider[] starSliders;
    public Image[] starFullImages;

    public System.Action<int> onLightUpStarsEvent = new System.Action<int>((int a) => { });

    public void SetTotalPointsProgresss(int current, int total, bool lightUpStars = true)
    {
        progressText.text = current.ToString() + "/" + total.ToString();
        // InverseLerp clamps to 0..1: 30 of 120 gives 0.25.
        float progress = Mathf.InverseLerp(0, total, current);
        progressSlider.value = progress;

        for (int i = 0; i < starSliders.Length; i++)
        {
            if (lightUpStars && progress >= starSliders[i].value)
            {
                // The event fires only when a star goes from unlit to lit, and passes that star's
                // index.
                if (!starFullImages[i].gameObject.activeSelf)
                {
                    onLightUpStarsEvent(i);
                }
                starFullImages[i].gameObject.SetActive(true);
            }
            else
            {
                starFullImages[i].gameObject.SetActive(false);
            }
        }
    }

    public void SetStarValue(int index, int count, int total)
    {
        // Sets a star's threshold as a fraction of the total, on the same scale as the progress
        // fill.
        starSliders[index].value = Mathf.InverseLerp(0, total, count);
    }
}
