// Stand-in for the studio's more-games panel (ZalderexMoreGames), written from the game's calls.
// Nothing is drawn: Show prints that the panel is shown and raises showPanelEvent; Hide, or the
// back button while it is shown, closes it and raises hidePanelEvent.
using System;
using UnityEngine;

namespace ZalderexMoreGames
{
	public class MoreGamesPanelController : MonoBehaviour
	{
		static MoreGamesPanelController instance;

		public event Action showPanelEvent;
		public event Action hidePanelEvent;

		bool shown;

		public static MoreGamesPanelController Instance
		{
			get
			{
				if (instance == null)
					instance = FindObjectOfType<MoreGamesPanelController>();
				if (instance == null)
				{
					var holder = new GameObject("MoreGamesPanel");
					DontDestroyOnLoad(holder);
					instance = holder.AddComponent<MoreGamesPanelController>();
				}
				return instance;
			}
		}

		public void Show()
		{
			shown = true;
			Debug.Log("More games panel shown");
			if (showPanelEvent != null)
				showPanelEvent();
		}

		public void Hide()
		{
			if (!shown)
				return;
			shown = false;
			Debug.Log("More games panel closed");
			if (hidePanelEvent != null)
				hidePanelEvent();
		}

		void Update()
		{
			if (shown && Input.GetButtonDown("back"))
				Hide();
		}
	}
}
