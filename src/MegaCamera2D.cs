/*
 * Drives a 2D camera rig in which t is the root that moves and tCam is the child camera that
 * receives shake and extraOffset. FixedUpdate picks targetPos by mode (follow the average of the
 * targets, scroll, or hold), passes it through Limits, then eases t toward it; Update shakes tCam.
 * CheckFrustumSize turns the limit rectangle and the camera's visible area into the clamp range
 * that Limits uses, and MegaCamera2D_Limits.SetLimits supplies the points and depth. instance
 * holds the rig that last ran Setup, for other components to reach.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

public class MegaCamera2D : MonoBehaviour
{
    public static MegaCamera2D instance;

    public int mode; //0 = Follow, 1 = Scroll, 2 = Fixed position
    [HideInInspector]
    public Camera cam, camZero;
    [HideInInspector]
    public Transform t, tCam, tCamZero;
    [HideInInspector]
    public BoxCollider2D clldr;
    //Lerps
    public bool lerpRotation;
    public bool lerpFov;
    public Vector3 targetPos, targetPosOffset, extraOffset, default_targetPosOffset;
    /// <summary>
    /// Setup sets firstCall, so Setup runs only on the first enable.
    /// </summary>
    bool firstCall;

    //Limits and Frustum
    [Header("Limits and Frustum")]
    public MegaCamera2D_Limits startLimits;
    public bool useLimits;
    public Vector2 limitPointA, limitPointB;
    public Vector4 limits;
    [HideInInspector]
    public Vector4 cached_limits;
    public Bounds limitsBounds;
    public bool fitLimits;
    public float frustumWidth, frustumHeight;

    //Shake, Sway, Scroll
    [Header("Shake, Sway and Scroll")]
    public float shakeMin;
    public float shakeMgt;
    public bool swayEnabled;
    public float swayAmp;
    public Vector2 scrollDir;
    public float scrollSpeed;

    //Common
    [Header("Common")]
    public List<Transform> tTargets = new List<Transform>();
    public float posSmooth = 4, rotSmooth = 4, fovSmooth = 4, shakeSpeed = 10;

    void Setup()
    {
        instance = this;
        t = transform;
        cam = GetComponentInChildren<Camera>();
        tCam = cam.transform;
        clldr = GetComponent<BoxCollider2D>();
        if (startLimits)
        {
            startLimits.SetLimits(this);
        }
        // Visible height at distance |targetPosOffset.z|: with z -10 and fov 60, 2*10*tan 30° ≈
        // 11.55, and a 16:9 aspect gives a width of about 20.5.
        frustumHeight = 2 * Mathf.Abs(targetPosOffset.z) * Mathf.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad);
        frustumWidth = frustumHeight * cam.aspect;
        firstCall = true;
    }

    private void OnEnable()
    {
        if (!firstCall)
            Setup();
    }

    void FixedUpdate()
    {
        switch (mode)
        {
            case 0:

                int n = tTargets.Count;

                if (n == 1)
                {
                    targetPos = tTargets[0].position + targetPosOffset;
                }
                else if (n > 0)
                {
                    // With several targets the rig aims at their average position.
                    Vector3 center = Vector3.zero;
                    for (int i = 0; i < n; i++)
                    {
                        center += tTargets[i].position;
                        Debug.DrawLine(tTargets[i].position, t.position, Color.grey * 0.5f);
                    }
                    center /= n;
                    targetPos = center + targetPosOffset;
                }
                else
                {
                    // With no targets, the offset alone becomes the target, measured from the
                    // origin.
                    targetPos = targetPosOffset;
                }

                Limits();

                // Unscaled time keeps the rig moving when Time.timeScale is 0 or reduced; each
                // step covers posSmooth*dt of the remaining gap.
                t.localPosition = Vector3.Lerp(t.localPosition, targetPos, Time.unscaledDeltaTime * posSmooth);
                // Turns the rig to look from its position toward the tracked point, which is the
                // clamped targetPos without the offset.
                if (lerpRotation)
                    t.localRotation = Quaternion.Slerp(t.localRotation, Quaternion.LookRotation(targetPos - targetPosOffset - t.position), Time.unscaledDeltaTime * rotSmooth);

                //Extra offset

                tCam.localPosition = Vector3.Lerp(tCam.localPosition, extraOffset, Time.deltaTime * 2);
                break;

            case 1:


                // Each Limits call refreshes fitLimits, so scrolling toward limitPointB runs only
                // while the rig stays inside limitsBounds.
                if (fitLimits)
                {
                    //Scroll based on frustum and level limits
                    targetPos = (Vector3)limitPointB + targetPosOffset;
                    Limits();
                    // MoveTowards gives a constant speed of scrollSpeed units per second instead
                    // of an easing approach.
                    t.localPosition = Vector3.MoveTowards(t.localPosition, targetPos, Time.deltaTime * scrollSpeed);
                }
                else
                {

                    // This branch reads tTargets[0], so it expects at least one target.
                    targetPos = tTargets[0].localPosition + targetPosOffset;
                    Limits();
                    t.localPosition = Vector3.Lerp(t.localPosition, targetPos, Time.unscaledDeltaTime * posSmooth);
                }
                break;
            case 2:
                // Fixed mode only eases toward the targetPos that was last set, as FixedPosMode
                // does.
                t.localPosition = Vector3.Lerp(t.localPosition, targetPos, Time.unscaledDeltaTime * posSmooth);
                break;
        }
    }

    private void Update()
    {
        // Shake applies while the floor plus the current magnitude is positive, and it sets tCam's
        // rotation to a random vector scaled by shakeMgt.
        if (shakeMin + shakeMgt > 0)
        {
            Vector3 euler = MegaHelp.RandomVector3() * shakeMgt;
            tCam.localEulerAngles = euler;
        }

        if (shakeMgt > shakeMin)
        {
            // shakeMgt decays by shakeSpeed units per second down to shakeMin: starting from 5
            // with speed 10, it reaches a zero floor in 0.5 s.
            shakeMgt -= Time.deltaTime * shakeSpeed;
        }
        else
        {
            shakeMgt = shakeMin;
        }
    }

    void Limits()
    {
        // Clamps targetPos to limits.x..limits.y on x and limits.z..limits.w on y, then records in
        // fitLimits whether the rig itself lies inside limitsBounds; with limits off, fitLimits is
        // cleared.
        if (useLimits)
        {
            //Keep target pos inside limits
            targetPos.x = Mathf.Clamp(targetPos.x, limits.x, limits.y);
            targetPos.y = Mathf.Clamp(targetPos.y, limits.z, limits.w);
            //Check if the camera position is at a limit
            fitLimits = limitsBounds.Contains((Vector2)t.localPosition);
        }
        else if (fitLimits)
        {
            fitLimits = false;
        }
    }

    private void OnDrawGizmos()
    {
        if (t)
        {
            // The frustum outline turns magenta while fitLimits is set.
            Gizmos.color = fitLimits ? Color.magenta : Color.grey;
            Gizmos.DrawWireCube((Vector2)t.localPosition, new Vector3(frustumWidth - 0.5f, frustumHeight - 0.5f, 0));
        }

        if (useLimits)
        {
            Gizmos.color = Color.grey * 0.5f;
            Gizmos.DrawWireCube(limitsBounds.center, new Vector3(limitsBounds.extents.x, limitsBounds.extents.y, 0));
        }
    }

    /// <summary>
    /// Switches to fixed mode and computes targetPos once from the current targets; with none, the
    /// previous targetPos is kept.
    /// </summary>
    public void FixedPosMode()
    {
        mode = 2;
        int n = tTargets.Count;
        if (n == 1)
        {
            targetPos = tTargets[0].position + targetPosOffset;
        }
        else if (n > 0)
        {
            Vector3 center = Vector3.zero;
            for (int i = 0; i < n; i++)
            {
                center += tTargets[i].position;
                Debug.DrawLine(tTargets[i].position, t.position, Color.grey * 0.5f);
            }
            center /= n;
            targetPos = center + targetPosOffset;
        }

        Limits();
    }

    public void ExtendToLimitsHeigth()
    {
        float height = limitPointB.y - limitPointA.y;
        // Depth at which the visible height equals the limit height, d = h/2 / tan(fov/2); a
        // height of 10 with fov 60 gives about 8.66.
        float depth = height * 0.5f / Mathf.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad);
        targetPosOffset = new Vector3(targetPosOffset.x, targetPosOffset.y, -depth);
    }

    public void ExtendToLimitsWidth()
    {
        float width = limitPointB.x - limitPointA.x;
        // Converts the limit width into the height it needs through the aspect ratio, then uses
        // the same depth formula.
        float depth = (width / cam.aspect) * 0.5f / Mathf.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad);
        targetPosOffset = new Vector3(targetPosOffset.x, targetPosOffset.y, -depth);
    }

    public void AddTargetTransform(Transform tTarget)
    {
        if (!tTargets.Contains(tTarget))
        {
            tTargets.Add(tTarget);
        }
    }

    public void SetSingleTarget(Transform new_target)
    {
        tTargets.Clear();
        tTargets.Add(new_target);
    }

    public void AddOrDeleteTargetTransform(Transform tTarget, bool delete = false)
    {
        if (delete)
        {
            // Removal never empties the list, and a successful removal returns the rig to follow
            // mode.
            if (tTargets.Count > 1 && tTargets.Contains(tTarget))
            {
                tTargets.Remove(tTarget);
                mode = 0;
            }
        }
        else if (!tTargets.Contains(tTarget))
        {
            tTargets.Add(tTarget);
        }
    }

    //Cache frustum and limits values.
    public void CheckFrustumSize()
    {
        // Uses the current depth, so call this after targetPosOffset.z changes.
        frustumHeight = 2f * Mathf.Abs(targetPosOffset.z) * Mathf.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad);
        frustumWidth = frustumHeight * cam.aspect;

        Vector2 centre = (limitPointA + limitPointB) / 2;
        float limitWidth = limitPointB.x - limitPointA.x;
        float limitHeight = limitPointB.y - limitPointA.y;

        // Each axis range is the limit span shrunk by half the frustum on each side, or it
        // collapses to the centre when the frustum is wider. With A (0,0), B (40,20) and a 20 by
        // 11.55 frustum, x runs from 10 to 30 and y from about 5.78 to 14.23.
        cached_limits.x = limitWidth > frustumWidth ? limitPointA.x + (frustumWidth / 2.0f) : centre.x;
        cached_limits.y = limitWidth > frustumWidth ? limitPointB.x - (frustumWidth / 2.0f) : centre.x;
        cached_limits.z = limitHeight > frustumHeight ? limitPointA.y + (frustumHeight / 2.0f) : centre.y;
        cached_limits.w = limitHeight > frustumHeight ? limitPointB.y - (frustumHeight / 2.0f) : centre.y;

        limits = cached_limits;

        //Limits Bounds
        float width = Mathf.Clamp(limits.y - limits.x, 0, float.PositiveInfinity) + 1;
        float height = Mathf.Clamp(limits.w - limits.z, 0, float.PositiveInfinity) + 1;
        limitsBounds = new Bounds(centre, new Vector3(width, height, 1000));

        //Limits Collider
        if (clldr)
        {
            // The collider matches the visible area plus one unit.
            clldr.size = new Vector2(frustumWidth + 1, frustumHeight + 1);
        }
    }
}
