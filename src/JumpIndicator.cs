/*
 * Removes its own game object 0.2 seconds after the game ends. It subscribes to the end event when
 * enabled and unsubscribes when destroyed.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class JumpIndicator : MonoBehaviour
{
    public Text text;

    void OnEnable()
    {
        GameController.Instance.onGameEnded += OnGameEnded;
    }

    void OnGameEnded(bool success)
    {
        StartCoroutine(Wait());
    }

    IEnumerator Wait()
    {
        yield return new WaitForSeconds(0.2f);
        Destroy(gameObject);
    }

    void OnDestroy()
    {
        GameController.Instance.onGameEnded -= OnGameEnded;
    }
}
