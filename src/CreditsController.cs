using UnityEngine;

/// <summary>
/// Scrolls the credits text up at a steady speed and starts over when it has passed.
/// </summary>
public class CreditsController : MonoBehaviour
{
	public RectTransform content;
	public float speed = 40f;
	public float length = 1200f;

	private float startY;
	private bool scrolling;

	void Awake()
	{
		startY = content.anchoredPosition.y;
	}

	public void ScrollInitializer()
	{
		content.anchoredPosition = new Vector2(content.anchoredPosition.x, startY);
		scrolling = true;
	}

	void Update()
	{
		if (!scrolling)
			return;

		float y = content.anchoredPosition.y + speed * Time.deltaTime;
		if (y > startY + length)
			y = startY;
		content.anchoredPosition = new Vector2(content.anchoredPosition.x, y);
	}
}
