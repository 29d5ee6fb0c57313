/*
 * The terrain editor's property select panel: the panel shows it when the cursor selects a new
 * position.
 */
using UnityEngine;

public class TerrainEditorGuiPropertySelectController : MonoBehaviour
{
	public RectTransform selectPanel;

	public void ActiveSelectPanel(bool active)
	{
		selectPanel.gameObject.SetActive(active);
	}
}
