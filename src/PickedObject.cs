/*
 * Serializable record holding mass, drag, angular drag and a layer number.
 */
using System;

[Serializable]
public class PickedObject
{
    public float mass, drag, angularDrag;
    public int layer;
}
