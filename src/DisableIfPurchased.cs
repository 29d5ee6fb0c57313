/*
 * Hides its own GameObject when the purchase named by product is owned. It checks on enable and on
 * every focus change. If SaveManager is not available yet, it checks again four frames later.
 */
using System.Collections;
using UnityEngine;

public class DisableIfPurchased : MonoBehaviour
{
    public string product;
    
    public void Check()
    {
        if (SaveManager.Instance == null)
        {
            StartCoroutine(CheckLater());
            return;
        }

        // Enum.Parse throws if the string does not match a Products name. Products values other
        // than the two handled here leave the object active.
        var p = (Products)System.Enum.Parse (typeof(Products), product);
        switch (p)
        {
            case Products.RemoveAds:
                {
                    if (SaveManager.Instance.IsRemoveAdsPurchased())
                        this.gameObject.SetActive(false);
                }
                break;

            case Products.UnlockAll:
                {
                    if (SaveManager.Instance.IsUnlockedAll())
                        this.gameObject.SetActive(false);
                }
                break;
        }
    }

    private IEnumerator CheckLater()
    {
        yield return null;
        yield return null;
        yield return null;
        yield return null;
        Check();
    }

    void OnEnable()
    {
        Check();    
    }

    void OnApplicationFocus(bool focus)
    {
        Check();
    }
}
