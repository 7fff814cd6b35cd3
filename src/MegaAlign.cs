/*
 * Scrolls a UI container t vertically so that one of its child menus sits at a fixed offset. The
 * menu is chosen by step, index or reference, and the move happens at once or smoothly. On wake it
 * also sets t's height to the sum of the menu heights.
 */
using System.Collections;
using UnityEngine;

public class MegaAlign : MonoBehaviour
{
    public RectTransform t;
    public RectTransform[] tMenus;
    public int offset = 64;
    public bool smooth;
    private bool initialSetup;
    private int index = 0;

    private void Awake()
    {
        StartCoroutine(Setup());
    }

    private IEnumerator Setup()
    {
        // Waiting for the end of the frame lets layout assign the menu rects before their heights
        // are read.
        yield return new WaitForEndOfFrame();
        float height = 0;
        for (int a = 0; a < tMenus.Length; a++)
        {
            height += tMenus[a].rect.height;
        }
        t.sizeDelta = new Vector2(t.sizeDelta.x, height);
    }

    public void AlignMenu(int step = 0)
    {
        if (step != 0)
        {
            // index is shared with AlignMenuByIndex, so a step moves relative to the last aligned
            // menu.
            index = MegaHelp.IndexStepClamped(index, tMenus.Length, step);
        }

        AlignMenuByIndex(index);
    }

    public void AlignMenuByIndex(int i)
    {
        index = i;

        // Example: a menu at local y -200 with height 100 and offset 64 gives y = 200 - 50 - 64 =
        // 86.
        Vector2 newPos = new Vector2(t.anchoredPosition.x, -tMenus[i].localPosition.y - (tMenus[i].sizeDelta.y / 2) - offset);

        if (t.anchoredPosition == newPos) return;

        if (smooth)
        {
            // Stops any earlier smoothing so that two coroutines never pull toward different
            // targets.
            StopAllCoroutines();
            StartCoroutine(SmoothAligning(newPos));
        }
        else
        {
            t.anchoredPosition = newPos;
        }
    }

    private IEnumerator SmoothAligning(Vector2 newPos)
    {
        while (t.anchoredPosition != newPos)
        {
            // Each frame covers a fraction deltaTime*10 of the remaining gap, and the loop ends
            // once Unity's approximate Vector2 equality holds.
            t.anchoredPosition = Vector2.Lerp(t.anchoredPosition, newPos, Time.deltaTime * 10);
            yield return null;
        }
    }

    public void AlignMenuByTransform(RectTransform tMenu)
    {
        // A menu that is not in tMenus leaves the position unchanged.
        for (int a = 0; a < tMenus.Length; a++)
        {
            if (tMenus[a] == tMenu)
            {
                AlignMenuByIndex(a);
                break;
            }
        }
    }
}
