/*
 * Snaps a horizontal ScrollRect to evenly spaced pages. DragBegin records the page under the
 * finger. DragEnd or OnScrolling picks a target page once the movement slows. Update then eases
 * horizontalNormalizedPosition to that page, raising ScrollingEvent along the way and
 * EndScrollingEvent on arrival.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ScrollRectSnap : MonoBehaviour {

	private static float roundValue = 0.001f;
	private int target;
	/// <summary>
	/// Normalized page positions. Five screens give a step of 0.25 and points 0, 0.25, 0.5, 0.75
	/// and 1; one screen or fewer gives the single point 0.
	/// </summary>
	private float[] points;

	[Tooltip("how many screens or pages are there within the content (steps)")]
	public int screens = 1;
	[Tooltip("How quickly the GUI snaps to each panel")]
	public float snapSpeed;

	public float inertiaCutoffMagnitude;

	public Action<int> StartScrollingEvent = (int a) => {
	};
	public Action<int> ScrollingEvent = (int a) => {
	};
	public Action<int> EndScrollingEvent = (int a) => {
	};

	private float stepSize;
	private ScrollRect scroll;
	private bool LerpH;
	private float targetH;
	[Tooltip("Snap horizontally")]
	public bool snapInH = true;
	/// <summary>
	/// Whether on beginning of drag.
	/// We need to cache start nearest index. (For slide restriction)
	/// Without it, snap index will be changed by intertia before it's determined
	/// </summary>
	private bool dragInit = true;
	private int dragStartNearest;
	private bool autoScrolling;
	private bool scrolling;
	private bool scrollStarted;
	public float scrollSpeed;

	private float startNormalizedPosition;
	private float startTime;
	private float endTime;

	public int Target { get { return target; } }

	// Use this for initialization
	void Start () {
		scroll = gameObject.GetComponent<ScrollRect>();
		scroll.inertia = true;
		if(screens > 0) {
			points = new float[screens];
			stepSize = screens > 1 ? 1f/(screens-1) : 0f;
			for(int i=0 ; i<screens ; i++) {
				points[i] = i * stepSize;
			}
		}
		else {
			points = new float[1];
			points[0] = 0;
		}

		EndScrolling(true);
	}

	void Update() {
		if(scrollStarted) {
			ScrollingEvent(FindActualIndex(scroll.horizontalNormalizedPosition, points, (int)scroll.velocity.x));
		}

		if(!scrolling && LerpH) {
			// Moves linearly from the start position to targetH over snapSpeed seconds; once
			// within 0.001 of it, stops, clears the flags and reports the page.
			float t = Mathf.InverseLerp(startTime, endTime, Time.time);
			scroll.horizontalNormalizedPosition = Mathf.Lerp (startNormalizedPosition, targetH, t);

			if(Mathf.Abs (scroll.horizontalNormalizedPosition - targetH) < roundValue) {
				scroll.velocity = new Vector2 (1,1);
				scrollStarted = LerpH = false;
				EndScrollingEvent (target);
			}
		}

		if(!scrolling && !LerpH && !autoScrolling && scrollStarted) {
			// A scroll that started but is neither dragging nor snapping is settled as if the drag
			// had ended.
			DragEnd();
		}
	}

	public void SetSelectedID(int target) {
		this.target = target;
		scroll.velocity = new Vector2(1,1);
		// Jumps straight to the page without raising events; target must index points, which exist
		// only after Start.
		scroll.horizontalNormalizedPosition = points[target];
	}

	public void OnScrolling() {
		if(!autoScrolling && !LerpH && !scrolling) {
			if(Mathf.Abs(scroll.velocity.x) < scrollSpeed && scrollStarted) {
				EndScrolling();
			}
		}
	}

	public void DragBegin() {
		if(dragInit) {
			dragStartNearest = FindNearest(scroll.horizontalNormalizedPosition, points, (int)scroll.velocity.x,true);
			dragInit = false;
		}
		StartScrollingEvent(target);
		autoScrolling = LerpH = false;
		scrollStarted = scrolling = true;
	}

	public void DragEnd() {
		if(Mathf.Abs(scroll.velocity.x) < scrollSpeed) {
			EndScrolling(true);
		}
		scrolling = false;
	}

	private void EndScrolling(bool dragEnd = false) {
		// Snap time follows release speed, so a velocity of 20 gives 0.05 seconds. Any result is
		// held to 0.1, and every drag end uses 0.1.
		if(!dragEnd) {
			// Snapping doesn't highly rely on phone's inertia
			snapSpeed = Mathf.Abs(scroll.velocity.x)/400;
		}

		// Snap speed control
		else {
			snapSpeed = 0.1f;
		}
		if(snapSpeed > 0.1f)
			snapSpeed = 0.1f;

		int to = FindNearest(scroll.horizontalNormalizedPosition, points, (int)scroll.velocity.x, dragEnd);

		// A fast flick that would land back on the starting page moves one page instead: negative
		// x velocity goes forward and x above 1 goes back, clamped to the range. An x of exactly
		// 1, which this class itself assigns, counts as no direction.
		if(to == dragStartNearest) {
			if(scroll.velocity.sqrMagnitude > inertiaCutoffMagnitude * inertiaCutoffMagnitude) {
				if(scroll.velocity.x<0) {
					to = dragStartNearest + 1;
				}
				else if(scroll.velocity.x > 1) {
					to = dragStartNearest - 1;
				}

				to = Mathf.Clamp(to, 0, points.Length-1);
			}
		}

		// No snap starts while the position lies outside -0.01 to 1.01.
		if(scroll.horizontal && snapInH && scroll.horizontalNormalizedPosition > -roundValue*10 && scroll.horizontalNormalizedPosition < 1 + roundValue*10) {
			targetH = points[to];
			autoScrolling = LerpH = true;
			scroll.velocity = new Vector2(1,1);

			startNormalizedPosition = scroll.horizontalNormalizedPosition;
			target = to;
			startTime = Time.time;
			endTime = Time.time + snapSpeed;
		}

		// Lets the next DragBegin record a fresh starting page.
		dragInit = true;
	}

	private int FindNearest(float f, float[] array, int horizontalDirection, bool isDragEnd = false) {
		float distance = Mathf.Infinity;
		int output = 0;
		for(int index =0 ; index < array.Length ; index++) {
			// Except at drag end, only points on the side the velocity moves toward count, plus
			// any point within a quarter step. With step 0.25 and negative direction, f 0.4
			// excludes 0.25 and gives index 2, while f 0.3 keeps it and gives index 1.
			if(Mathf.Abs(array[index] - f) < distance && (Negative(f - array[index]) == Negative(horizontalDirection) || isDragEnd || Mathf.Abs(array[index] - f) < (stepSize / 4)) ) {
				distance = Mathf.Abs(array[index] - f);
				output = index;
			}
		}
		return output;
	}

	private int FindActualIndex(float f, float[] array, int horizontalDirection) {
		float distance = Mathf.Infinity;
		int output = 0;
		for(int index =0 ; index < array.Length ; index++) {
			// Plain nearest point; on a tie the lower index stays.
			if(Mathf.Abs(array[index] - f) < distance)  {
				distance = Mathf.Abs(array[index] - f);
				output = index;
			}
		}
		return output;
	}

	private bool Negative(float n) {
		return n < 0;
	}
}
