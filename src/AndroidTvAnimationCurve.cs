/*
 * Holds the scale curve that SelectedAnimation loads from Resources for TV focus.
 */
using UnityEngine;

public class AndroidTvAnimationCurve : MonoBehaviour
{
	public AnimationCurve androidTvAnimationCurve;
}
