/*
 * The tempo of a run: beats follow each other every 60 / bpm seconds, from time 0.
 */
public class BeatTimeline
{
	private float bpm;

	public BeatTimeline(float bpm)
	{
		this.bpm = bpm;
	}

	public float GetBeatLength()
	{
		return 60f / bpm;
	}
}
