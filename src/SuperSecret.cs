/*
 * Hidden gesture: each press on this UI element counts as short or long. Once the latest presses
 * match a fixed pattern, the tutorial is marked completed and the main menu is loaded and
 * activated with an initialStart flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using UnityEngine.EventSystems;

public class SuperSecret : MonoBehaviour, IPointerDownHandler, IPointerUpHandler  
{
    /// <summary>
    /// Time in seconds. A press must last strictly longer than this to count as long, so a press of
    /// exactly 0.4 counts as short.
    /// </summary>
    private const float longTreshold = 0.4f;

    private List<bool> list;
    private List<bool> skip;
    private float downStartedTime;

    public SuperSecret()
    {
        list = new List<bool>();
        skip = new List<bool>()
        {
            false, false, false, true, false, true, false, false, false, true, true, false,
        };

    }

    public void OnPointerDown(PointerEventData eventData)
    {
        downStartedTime = Time.time;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // Appends true for a long press and false for a short one; every release is kept.
        list.Add( (Time.time - downStartedTime) > longTreshold );

        Check();
    }

    private void Check()
    {
        if( IsTailing(list, skip) )
        {
            SaveManager.Instance.RegisterTutorialCompleted();

            Hashtable hash = new Hashtable();
            hash["initialStart"] = true;
            SceneLoader.LoadLevel( (int)Scenes.MainMenu, false, hash, true);
            SceneLoader.ActivateLevel();
        }
    }


    /// <summary>
    /// Compares the ends of both lists. With 15 presses and the 12-entry pattern, list[3..14] must
    /// equal skip[0..11]. Fewer presses than the pattern returns false.
    /// </summary>
    private bool IsTailing(List<bool> list, List<bool> skip)
    {
        var listCount = list.Count;
        var skipCount = skip.Count;

        if(listCount < skipCount)
        {
            return false;
        }

        for(int i = 1; i <= skip.Count; i++)
        {
            if( skip[skipCount-i] != list[listCount-i] )
            {
                return false;
            }
        }

        return true;
    }
}
