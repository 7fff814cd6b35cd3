/*
 * Serializable group of references for one weapon hand: transforms, rigidbody, renderer, muzzle,
 * audio, weapon number and timer.
 */
using System;
using UnityEngine;

[Serializable]
public class WeaponHand
{
    public Transform t;
    public Transform tSprite;
    public Rigidbody rb;
    public SpriteRenderer rend;
    public ParticleSystem muzzle;
    public AudioSource audio;
    public int weapon;
    public float timer;
}
