/*
 * Displays messages on a Text inside a CanvasGroup, reached through a static instance. On start it
 * plays the messages array in order, typed out character by character when typing is set; Message
 * and FastMessage replace whatever is running and fade a new text in, FastMessage also fading it
 * back out. Each public entry point calls StopAllCoroutines first, so only one sequence runs at a
 * time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MessageUI : MonoBehaviour
{
    public static MessageUI instance;

    public Text text;
    public CanvasGroup cg;
    public bool typing;
    public string[] messages;

    private void Awake()
    {
        instance = this;
        text = GetComponent<Text>();
        cg = GetComponentInParent<CanvasGroup>();
    }

    private void Start()
    {
        StartCoroutine(Intro());
    }

    IEnumerator Intro()
    {
        yield return new WaitForSeconds(0.5f);
        for(int i = 0; i < messages.Length; i++)
        {
            // Each message finishes before the next begins, and the next one clears the text
            // first.
            yield return StartCoroutine(Messaging(messages[i], 0.1f, 2));
        }
    }

    public void Message(string m)
    {
        StopAllCoroutines();
        cg.alpha = 0;
        text.text = m;

        FadeIn();
    }

    public void FastMessage(string m)
    {
        StopAllCoroutines();
        cg.alpha = 0;
        text.text = m;

        // Fades in, holds for one second, then fades out.
        StartCoroutine(FastMessaging(1));
    }

    IEnumerator FastMessaging(float delay)
    {
        yield return StartCoroutine(Fading(1));
        yield return new WaitForSeconds(delay);
        yield return StartCoroutine(Fading(0));
    }

    IEnumerator Messaging(string m, float speed = 0.1f, float fadeDelay = 2)
    {
        text.text = string.Empty;
        cg.alpha = 1;
        int i = 0;

        if (typing) {
            while (i < m.Length)
            {
                // A '/' becomes a line break, so "Hi/there" shows two lines; visible characters
                // wait speed seconds, while whitespace and breaks wait one frame.
                if (m[i] != '/')
                {
                    text.text += m[i];
                    if (!char.IsWhiteSpace(m[i]))
                        yield return new WaitForSeconds(speed);
                    else
                    {
                        yield return null;
                    }
                }
                else
                {
                    text.text += "\n";
                    yield return null;
                }

                i++;
            }
        }
        else
        {
            text.text = m;
        }
    }

    public void FadeIn()
    {
        StopAllCoroutines();
        StartCoroutine(Fading(1));
    }

    public void FadeOut()
    {
        StopAllCoroutines();
        StartCoroutine(Fading(0));
    }

    IEnumerator Fading(float alpha = 0)
    {
        while(cg.alpha != alpha)
        {
            // Unscaled time keeps fades running while Time.timeScale is 0, at 2 alpha units per
            // second.
            cg.alpha = Mathf.MoveTowards(cg.alpha, alpha, Time.unscaledDeltaTime * 2);
            yield return null;
        }
    }
}
