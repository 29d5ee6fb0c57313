/*
 * Shows a random character sprite over and over: it pops in by growing from zero scale, blinks a
 * random number of times, then shrinks back to zero. On enable, two coroutines start together and
 * share characterList. Initializer waits for the Database and fills the list. Switch polls each
 * frame until the list exists, then runs the show cycle while the component stays enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(BallSpriteAnimation))]
public class CharacterButton : MonoBehaviour
{
    private List<string> characterList;
    private BallSpriteAnimation anim;

    void OnEnable()
    {
        anim = GetComponent<BallSpriteAnimation>();
        StartCoroutine(Initializer());
        StartCoroutine(Switch());
    }

    private IEnumerator Switch()
    {
        // The list stays null until LoadAllCharacter runs, so picking a sprite before then would
        // fail.
        while (characterList == null)
            yield return null;
        while(enabled)
        {
            // Stops the cycle for good once the object leaves the hierarchy. OnEnable starts new
            // coroutines when it comes back.
            if (anim == null || !gameObject.activeInHierarchy || characterList == null) yield break;
            anim.Initialize(characterList[Random.Range(0, characterList.Count)]);
            var scale = Vector3.zero;
            var step = new Vector3(1, 1, 1) * 0.05f;
            // For a uniform scale s, sqrMagnitude is 3s², so the loop stops once s reaches about
            // 1. At 0.05 per frame that takes roughly 20 frames.
            while (scale.sqrMagnitude < 3.0f)
            {
                anim.transform.localScale = scale;
                yield return null;
                scale += step;
            }
            // Snaps to exactly one, since the summed steps can slightly overshoot.
            scale = Vector3.one;
            anim.transform.localScale = Vector3.one;

            // The integer Random.Range excludes its maximum, so this gives 1 to 4 blinks. Each
            // blink waits 0.5 to 2 seconds.
            for (int blinks = Random.Range(1, 5); blinks > 0; --blinks)
            {
                anim.Blink();
                yield return new WaitForSeconds(Random.Range(0.5f, 2f));
            }
            while (scale.x > 0)
            {
                anim.transform.localScale = scale;
                yield return new WaitForFixedUpdate();
                scale -= step;
            }
            // The loop exits once x is at or below zero, which may leave a small negative value,
            // so the scale is forced to zero here.
            anim.transform.localScale = Vector3.zero;
        }
    }

    private IEnumerator Initializer()
    {
        while (true)
        {
            // Loads only while the list is still null, and retries every frame until the Database
            // singleton exists.
            if (Database.Instance != null && characterList == null)
            {
                LoadAllCharacter();
                break;
            }
            yield return null;
        }
    }

    private void LoadAllCharacter()
    {
        characterList = new List<string>();
        foreach (var entry in Database.Instance.GetAllCharacters())
        {
            // Leaves out characters flagged onlyVideoAd, so they never show here.
            if (!entry.character.onlyVideoAd)
                characterList.Add(entry.character.spriteResourceName);
        }
    }
}
