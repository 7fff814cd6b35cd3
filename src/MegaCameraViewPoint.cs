/*
 * Aims the shared MegaCamera2D from a preset. SetViewPoint snaps the rig next to this object, sets
 * the field of view and offset, and assigns or clears the target; SetTarget picks one of tTargets
 * by index.
 */
using UnityEngine;

public class MegaCameraViewPoint : MonoBehaviour
{
    public Transform t, tTarget;
    public Transform[] tTargets;
    public float fov;
    private MegaCamera2D megaCam;

    private void Start()
    {
    }

    public void SetTarget(int i)
    {
        if (!megaCam && MegaCamera2D.instance)
        {
            megaCam = MegaCamera2D.instance;
        }

        // An index past the end of the array clears all targets, so follow mode centres on the
        // offset alone.
        if (i < tTargets.Length)
        {
            megaCam.targetPosOffset = t.localPosition;
            megaCam.SetSingleTarget(tTargets[i]);
        }
        else
            megaCam.tTargets.Clear();
    }

    public void SetViewPoint()
    {
        if (!megaCam && MegaCamera2D.instance)
        {
            megaCam = MegaCamera2D.instance;
        }

        if (!megaCam) return;

        // Places the rig one unit along +z from this object.
        megaCam.t.localPosition = t.position + Vector3.forward;
        megaCam.cam.fieldOfView = fov;
        megaCam.targetPosOffset = t.localPosition;

        if (tTarget)
            megaCam.SetSingleTarget(tTarget);
        else
            megaCam.tTargets.Clear();
    }
}
