/*
 * Sizes a horizontal grid of images inside a ScrollRect, eases it to the nearest cell once
 * scrolling slows and enlarges the centered cell. touchDown halts the easing. touchUp picks the
 * target cell, and Update also calls it while the scroll moves faster than 800.
 */
using UnityEngine;

/// <summary>
/// This class is used for snap scrolling of an image list.
/// Rect transform has to be directy assigned to the scroll view.
/// </summary>
using UnityEngine.UI;

public class gridsnap : MonoBehaviour {
	GridLayoutGroup grid;
	RectTransform rect;
	ScrollRect scrollRect;
	Vector2 targetPos;
	bool done;
	float t;

	void Start () {
		grid = GetComponent<GridLayoutGroup> ();
		rect = GetComponent<RectTransform> ();
		scrollRect = GetComponentInParent<ScrollRect> ();
		// The width fits two extra cells plus the gaps, so 4 children 100 wide with spacing 10
		// give 630.
		rect.sizeDelta =new Vector2((transform.childCount+2) * grid.cellSize.x + (transform.childCount-1) * grid.spacing.x,rect.sizeDelta.y);
	}

	public void Update () {

		// Per-frame easing factor, 0.25 at 60 frames per second, capped at 1.
		t = Time.deltaTime * 15;
		if (t > 1)
			t = 1;
		if (Mathf.Abs (scrollRect.velocity.x) > 800 && !done)
			touchUp();
		if (!done) {
			if(Mathf.Abs (scrollRect.velocity.x) < 800) {
				rect.localPosition = Vector2.Lerp (rect.localPosition, targetPos, t);
				if ((Vector3.Distance (rect.localPosition, targetPos)) < 0.001f) {
					rect.localPosition = targetPos;
					done = true;
				}
			}
		}
		// The negated offset of the nearest cell; only a child whose x equals it exactly grows to
		// 1.5.
		Vector2 anchorPos = new Vector2 ( (Mathf.Round (rect.localPosition.x / (grid.cellSize.x + grid.spacing.x)) * (grid.cellSize.x + grid.spacing.x))*-1, 0);
		for (int i = 0; i < transform.childCount; i++) {
			Transform child = transform.GetChild (i);
			if (child.localPosition.x == anchorPos.x) {
				child.localScale = Vector3.Lerp (child.localScale, new Vector3 (1.5f, 1.5f, 1.0f), t);
			} else {
				child.localScale = Vector3.Lerp (child.localScale, new Vector3 (1.0f, 1.0f, 1.0f), t);
			}
		}
	}
	public void touchDown() {
		done = true;
	}

	public void touchUp() {
		float posX = Mathf.Round (rect.localPosition.x / (grid.cellSize.x + grid.spacing.x)) * (grid.cellSize.x + grid.spacing.x);
		// Clamps to half the extra width. For example, x -230 with pitch 110 rounds to -220, and a
		// 300-wide ScrollRect sets the limit at 165, giving -165.
		posX = Mathf.Sign (posX) * Mathf.Min (Mathf.Abs (posX), (rect.rect.width - scrollRect.GetComponent<RectTransform>().rect.width) / 2);
		targetPos = new Vector2 (posX, 0);
		done = false;
	}
}
