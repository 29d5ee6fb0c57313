/*
 * Animates a difficulty label in three steps: the animator goes to "Outside", then the new text
 * and color go onto the label and every arrow image, then the animator plays "ComeIn".
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class DifficultyArrow : MonoBehaviour
{
    public float animationTime;
    public Text difficultyText;
    public Image[] arrowImages;
    public Animator animator;
    float showStartTime = 0f;

    const string OutsideState = "Outside";
    const string ComeInState = "ComeIn";

    public void ShowDifficulty(string text, Color color)
    {
        StartCoroutine(ShowDifficultyCoroutine(text, color));
    }

    IEnumerator ShowDifficultyCoroutine(string text, Color color)
    {
        // If the previous show started less than animationTime ago, the change to Outside
        // cross-fades over 0.1s with a 0.3s wait before the swap. Otherwise it snaps and only one
        // frame passes. The start time is recorded after this wait.
        if (Time.time - showStartTime < animationTime)
        {
            animator.CrossFade(OutsideState, 0.1f, 0);
            yield return new WaitForSeconds(0.3f);
        }
        else
        {
            animator.CrossFade(OutsideState, 0f, 0);
            yield return null;
        }

        showStartTime = Time.time;
        difficultyText.text = text;
        difficultyText.color = color;

        for (int i = 0; i < arrowImages.Length; i++)
        {
            arrowImages[i].color = color;
        }

        animator.CrossFade(ComeInState, 0f, 0);
    }
}
