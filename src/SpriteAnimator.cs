/*
 * Loops sprite clips on rend frame by frame, forever. index selects the wanted clip and temp_index
 * the clip that is playing. The loop switches between them and invokes e's event when its clip and
 * frame come up.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class SpriteAnimator : MonoBehaviour
{
    public SpriteRenderer rend;
    public SpriteAnimation[] animations;
    public AnimationEvent e;
    public int index, temp_index;

    private void Start()
    {
        StartCoroutine(Play());
    }

    private IEnumerator Play()
    {
        temp_index = index;

        while (true)
            for (int i = 0; i < animations[temp_index].frames.Length; i++)
            {
                // A new index takes over at once unless the playing clip is uninterrupted, in
                // which case the switch waits for that clip's last frame.
                if (temp_index != index)
                    if (!animations[temp_index].uninterrupted)
                    {
                        temp_index = index;
                        if (animations[index].uninterrupted)
                        {
                            // Leaving the for loop restarts an uninterrupted clip at frame 0;
                            // other clips long enough carry on from frame i.
                            break;
                        }
                    }
                    else if (i == animations[temp_index].frames.Length - 1)
                    {
                        temp_index = index;
                    }
                // A new clip too short for frame i starts at its frame 0 too.
                if (i >= animations[temp_index].frames.Length)
                    break;
                // Fires each time that frame of that clip is shown, once per pass through the
                // clip.
                if (temp_index == e.animIndex && i == e.frameIndex)
                    e.animEvent.Invoke();
                rend.sprite = animations[temp_index].frames[i];
                // Each frame lasts the clip's delay; the default of 0.05 gives 20 frames per
                // second.
                yield return new WaitForSeconds(animations[temp_index].delay);
            }
    }
}

/// <summary>
/// One clip: its frames, the seconds each frame is shown, and whether a clip change must wait for
/// its end.
/// </summary>
[Serializable]
public class SpriteAnimation
{
    public Sprite[] frames;
    public float delay = 0.05f;
    public bool uninterrupted;
}

[Serializable]
public class AnimationEvent
{
    public UnityEvent animEvent;
    public int animIndex, frameIndex;
}
