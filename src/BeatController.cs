/*
 * The beat clock of a run. Play starts CurrentTime at 0 and advances it with the frame time; beat i
 * falls at i * beat length. Every listener, in the order it was added, gets EnteringBeat beatWindow
 * seconds before each beat, Beat on it and LeavingBeat beatWindow seconds after it. Stop halts the
 * clock, also inside a beat: the listeners after the one that stopped it do not hear that beat.
 */
using System.Collections.Generic;
using UnityEngine;

public class BeatController : MonoBehaviour
{
	/// <summary>
	/// Seconds before and after a beat that still belong to it; the ball also takes it as its tap
	/// tolerance.
	/// </summary>
	public float beatWindow = 0.1f;

	private static BeatController instance;
	private List<IBeatListener> listeners = new List<IBeatListener>();
	private BeatTimeline timeline;
	private float currentTime;
	private bool playing;
	private int nextEntering;
	private int nextBeat;
	private int nextLeaving;

	public static BeatController Instance { get { return instance; } }
	public BeatTimeline Timeline { get { return timeline; } }
	public float CurrentTime { get { return currentTime; } }

	void Awake()
	{
		instance = this;
	}

	public void Initialize(BeatTimeline timeline)
	{
		this.timeline = timeline;
	}

	public void AddBeatListener(IBeatListener listener)
	{
		listeners.Add(listener);
	}

	public void Play()
	{
		currentTime = 0f;
		nextEntering = nextBeat = nextLeaving = 0;
		playing = true;
		foreach (var listener in listeners)
		{
			listener.Play(timeline.GetBeatLength());
		}
		FireDueEvents();
	}

	public void Stop()
	{
		playing = false;
		foreach (var listener in listeners)
		{
			listener.Stop();
		}
	}

	void Update()
	{
		if (!playing)
		{
			return;
		}
		currentTime += Time.deltaTime;
		FireDueEvents();
	}

	private void FireDueEvents()
	{
		float beatLength = timeline.GetBeatLength();
		while (playing && nextEntering * beatLength - beatWindow <= currentTime)
		{
			int index = nextEntering++;
			foreach (var listener in listeners)
			{
				listener.EnteringBeat(index, index * beatLength);
			}
		}
		while (playing && nextBeat * beatLength <= currentTime)
		{
			int index = nextBeat++;
			foreach (var listener in listeners)
			{
				if (!playing)
				{
					break;
				}
				listener.Beat(index, index * beatLength);
			}
		}
		while (playing && nextLeaving * beatLength + beatWindow <= currentTime)
		{
			int index = nextLeaving++;
			foreach (var listener in listeners)
			{
				listener.LeavingBeat(index, index * beatLength);
			}
		}
	}
}
