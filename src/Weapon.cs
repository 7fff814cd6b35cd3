/*
 * Serializable settings for one weapon, grouping its sprite, dist, recoil, impact, delay, sounds,
 * muzzle flag, hits, spread and bulletsCount.
 */
using System;
using UnityEngine;

[Serializable]
public class Weapon
{
    public bool obtainded;
    public Sprite sprite;
    public float dist;
    public float recoilMgt;
    public Vector3 recoilAngles;
    public float impactMgt;
    public float delay;
    public AudioClip shotSound, hitSound;
    public bool withMuzzle;
    public int hits;
    public float spread;
    public int bulletsCount;
}
