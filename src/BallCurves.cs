/*
 * The shapes of the ball's moves, kept on a prefab that Ball instantiates. Each curve gives the
 * height of the arc, in tiles, over a beat (t from 0 to 1), on top of the straight line from the
 * start tile to the target tile; boingScaleCurve gives the ball's vertical scale over the beat.
 */
using UnityEngine;

public class BallCurves : MonoBehaviour
{
	public AnimationCurve boingScaleCurve = Curve(0f, 0.8f, 0.15f, 1.1f, 0.5f, 1f, 0.9f, 1f, 1f, 0.8f);

	public AnimationCurve stepCurve = Curve(0f, 0f, 0.5f, 0.3f, 1f, 0f);
	public AnimationCurve jumpForwardCurve = Curve(0f, 0f, 0.5f, 1.5f, 1f, 0f);
	public AnimationCurve jumpUpCurve = Curve(0f, 0f, 0.5f, 1f, 1f, 0f);
	public AnimationCurve springNextCurve = Curve(0f, 0f, 0.5f, 0.3f, 1f, 0f);
	public AnimationCurve springNowCurve = Curve(0f, 0f, 0.5f, 2f, 1f, 0f);
	public AnimationCurve slideCurve = Curve(0f, 0f, 1f, 0f);
	public AnimationCurve jumpDownCurve = Curve(0f, 0f, 0.4f, 0.3f, 1f, 0f);
	public AnimationCurve fallDownCurve = Curve(0f, 0f, 0.3f, 0.2f, 1f, -3f);
	/// <summary>
	/// For Reveal and None, which do not move the ball.
	/// </summary>
	public AnimationCurve restCurve = Curve(0f, 0f, 1f, 0f);

	public AnimationCurve GetCurve(BallActionType action)
	{
		switch (action)
		{
			case BallActionType.Step: return stepCurve;
			case BallActionType.JumpForward: return jumpForwardCurve;
			case BallActionType.JumpUp: return jumpUpCurve;
			case BallActionType.SpringNext: return springNextCurve;
			case BallActionType.SpringNow: return springNowCurve;
			case BallActionType.Slide: return slideCurve;
			case BallActionType.JumpDown: return jumpDownCurve;
			case BallActionType.FallDown: return fallDownCurve;
			default: return restCurve;
		}
	}

	/// <summary>
	/// Builds a curve from (time, value) pairs.
	/// </summary>
	private static AnimationCurve Curve(params float[] timesAndValues)
	{
		var keys = new Keyframe[timesAndValues.Length / 2];
		for (int i = 0; i < keys.Length; i++)
		{
			keys[i] = new Keyframe(timesAndValues[2 * i], timesAndValues[2 * i + 1]);
		}
		return new AnimationCurve(keys);
	}
}
