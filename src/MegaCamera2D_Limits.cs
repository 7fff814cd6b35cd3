/*
 * Marks a level region by two local points and pushes it into a MegaCamera2D. SetLimits converts
 * posA and posB to world space, enables limits, sets the camera depth according to FitMode, and
 * recomputes the frustum and clamp range. It then copies the mode, the shake floor and the scroll
 * settings. Gizmos draw the region and the fitted axis.
 */
using UnityEngine;

public class MegaCamera2D_Limits : MonoBehaviour
{
    MegaCamera2D mc;
    [HideInInspector]
    public Vector3 posA, posB;
    public FitMode fit;
    public enum FitMode { Default, ExtendToHeight, ExtendToWidth };
    //Level Scroll
    public int mode;
    public float shakeMin;
    public Vector2 scrollDir;

    private void OnDrawGizmos()
    {
        //Point A
        Vector3 A = transform.TransformPoint(posA);
        //Point B
        Vector3 B = transform.TransformPoint(posB);

        Gizmos.color = Color.yellow;
        Gizmos.DrawWireCube((A + B) / 2, new Vector3(B.x - A.x, B.y - A.y, 0));

        // A line one unit left of the region marks height fitting, and a line one unit below it
        // marks width fitting.
        if (fit == FitMode.ExtendToHeight)
        {
            Gizmos.DrawLine(A - Vector3.right, new Vector3(A.x - 1, B.y));
        }
        else
        if (fit == FitMode.ExtendToWidth)
        {
            Gizmos.DrawLine(A - Vector3.up, new Vector3(B.x, A.y - 1));
        }
    }

    public void SetLimits(MegaCamera2D mc = null)
    {
        // With no camera passed, it falls back to the shared instance; with neither, nothing
        // changes.
        if (!mc)
        {
            mc = MegaCamera2D.instance;
        }

        if (mc)
        {
            mc.limitPointA = transform.TransformPoint(posA);
            mc.limitPointB = transform.TransformPoint(posB);
            if (!mc.useLimits)
            {
                mc.useLimits = true;
            }
            if (fit == FitMode.ExtendToHeight)
            {
                mc.ExtendToLimitsHeigth();
            }
            else if (fit == FitMode.ExtendToWidth)
            {
                mc.ExtendToLimitsWidth();
            }
            else if (mc.default_targetPosOffset != Vector3.zero)
            {
                mc.targetPosOffset.z = mc.default_targetPosOffset.z;
            }

            // Must come after the depth change, since the frustum size depends on
            // targetPosOffset.z.
            mc.CheckFrustumSize();
            mc.mode = mode;
            mc.shakeMin = shakeMin;
            if (mode == 1)
            {
                // scrollDir packs both direction and speed: (3,4) gives direction (0.6,0.8) and
                // speed 5.
                mc.scrollDir = scrollDir.normalized;
                mc.scrollSpeed = scrollDir.magnitude;
            }
        }

    }
}
