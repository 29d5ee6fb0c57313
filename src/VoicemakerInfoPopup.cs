/*
 * Pages through a set of info texts. Only the current page is shown, the arrow buttons hide at
 * either end, and a 1-based counter is displayed.
 */
using UnityEngine.UI;

public class VoicemakerInfoPopup : MenuPanel
{
	public Text[] pages;
	public Text pageNumber;
	public Button previousButton;
	public Button nextButton;

	private int currentPage;

	public override void OnOpened(System.Collections.Hashtable data)
	{
		base.OnOpened(data);
		ShowPage(0);
	}

	public void ButtonPreviousPage()
	{
		ShowPage(currentPage - 1);
	}

	public void ButtonNextPage()
	{
		ShowPage(currentPage + 1);
	}

	private void ShowPage(int page)
	{
		// A page out of range is ignored, so a step past either end changes nothing.
		if (page < 0 || page >= pages.Length)
		{
			return;
		}
		currentPage = page;
		for (int i = 0; i < pages.Length; i++)
		{
			pages[i].gameObject.SetActive(i == page);
		}

		previousButton.gameObject.SetActive(page != 0);
		nextButton.gameObject.SetActive(page != pages.Length - 1);

		// The count is 1-based, so index 0 of 3 pages shows "1/3".
		pageNumber.text = string.Format("{0}/{1}", currentPage + 1, pages.Length);
	}
}
