/*
 * On Android TV, selecting this object makes forwardToObject the selected object one frame later;
 * on other platforms the selection stays put.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;

public class SelectionForwarder : MonoBehaviour, ISelectHandler
{
    public GameObject forwardToObject;

    public void OnSelect(BaseEventData eventData)
    {
        if (PlatformChecker.PlatformType == PlatformTypes.AndroidTV)
        {
            if(forwardToObject != null)
                StartCoroutine(SetSelected(forwardToObject));
        }
    }

    IEnumerator SetSelected(GameObject selected)
    {
        yield return null;
        EventSystem.current.SetSelectedGameObject(selected);
    }
}
