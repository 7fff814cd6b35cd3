/*
 * Shows one of several canvas groups at a time, starting with index 1, and lets Cancel either fade
 * to the next group or return to level 0. Fade hides the current group, advances index with
 * MegaHelp.IndexStep, then shows the new one; the running coroutine is kept in c so a second press
 * restarts it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MessageScreenManager : MonoBehaviour
{
    public CanvasGroup[] cgs;
    public int index;

    public Coroutine c;

    private void Start()
    {
        index = 1;
        for (int i = 0; i < cgs.Length; i++)
        {
            if(i == index)
            {
                cgs[i].alpha = 1;
            }
            else
            {
                cgs[i].alpha = 0;
            }
        }
    }

    private void Update()
    {
        // RESET SAVE
        if(Input.GetKeyDown(KeyCode.R) && Input.GetKey(KeyCode.F1))
        {
            // Holding F1 and pressing R deletes every PlayerPrefs key.
            PlayerPrefs.DeleteAll();
        }

        // BACK BUTTON
        if (Input.GetButtonDown("Cancel"))
        {
            // Fades forward only when index is second to last; for example with 3 groups only
            // index 1 fades, any other index loads level 0.
            if (index + 1 == cgs.Length - 1)
            {
                if (c != null)
                    StopCoroutine(c);
                c = StartCoroutine(Fade());
            }
            else
            {
                MegaManager.instance.LoadLevel(levelIndex: 0, fadeDelay: 0);
            }
        }
    }

    IEnumerator Fade()
    {
        while (cgs[index].alpha != 0)
        {
            // At 2 alpha units per second each half takes at most half a second, and MoveTowards
            // lands exactly on the target so the != loop ends.
            cgs[index].alpha = Mathf.MoveTowards(cgs[index].alpha, 0, Time.deltaTime * 2);
            yield return null;
        }
        index = MegaHelp.IndexStep(index, cgs.Length);
        while (cgs[index].alpha != 1)
        {
            cgs[index].alpha = Mathf.MoveTowards(cgs[index].alpha, 1, Time.deltaTime * 2);
            yield return null;
        }
    }
}
