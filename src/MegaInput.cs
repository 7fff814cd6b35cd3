/*
 * Turns two input axes into discrete ±1 step events with key-repeat. Static h and v expose the raw
 * axis values, and the static events hStep and vStep notify subscribers.
 */
using UnityEngine;
using UnityEngine.UI;

public class MegaInput : MonoBehaviour
{
    public static float h, v;
    private float hTime, vTime;

    public static event HorizontalStep hStep;
    public static event VerticalStep vStep;

    public string hName = "Horizontal", vName = "Vertical";

    private float hDead = 0.25f, vDead = 0.25f;
    private float hDelay = 0.25f, vDelay = 0.25f;

    public delegate void HorizontalStep(int sign);
    public delegate void VerticalStep(int sign);

    private void Update()
    {
        h = Input.GetAxisRaw(hName);
        v = Input.GetAxisRaw(vName);

        // Beyond the 0.25 dead zone, the first step fires at once. Each repeat waits the current
        // delay, which then shrinks by 0.025 down to 0.01, so the waits run 0.25, 0.225, 0.2
        // seconds and so on.
        if (h > hDead || h < -hDead)
        {
            if (hTime <= 0)
            {
                if (hStep != null) hStep((int)Mathf.Sign(h));
                hTime = hDelay;
                hDelay = Mathf.Clamp(hDelay - 0.025f, 0.01f, 1);
            }
            else
            {
                // Unscaled time keeps repeats working while Time.timeScale is 0.
                hTime -= Time.unscaledDeltaTime;
            }
        }
        else if (hTime != 0)
        {
            hTime = 0;
            hDelay = 0.25f;
        }

        if (v > vDead || v < -vDead)
        {
            if (vTime <= 0)
            {
                if (vStep != null) vStep((int)Mathf.Sign(v));
                vTime = vDelay;
                vDelay = Mathf.Clamp(vDelay - 0.025f, 0.01f, 1);
            }
            else
            {
                vTime -= Time.unscaledDeltaTime;
            }
        }
        else if (vTime != 0)
        {
            vTime = 0;
            vDelay = 0.25f;
        }
    }
}
