/*
 * Drives a ground enemy with a per-frame coroutine that picks a run, attack or idle state while a
 * target is set and the enemy is grounded, and with a FixedUpdate that turns the run state into
 * physics forces. The two halves share state through anim.index (set to 1 in the RUN branch, 2
 * when attacking, 0 in the IDLE branch), the attacking flag and the aTimer cooldown. An attack
 * waits one second, then shoves and damages every other rigidbody within 8 units, playing one
 * sound from each of two ranges of the attacks array.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HoundeyeScript : GroundEnemy
{
    public Vector3 dir;
    float aTimer;
    bool attacking;

    public AudioSource a;
    public AudioClip[] attacks;

    float runVel = 10;


    public override void Awake()
    {
        base.Awake();
        StartCoroutine(HoundeyeAI());
    }

    IEnumerator HoundeyeAI()
    {
        while(true)
        {
            if (tTarget && grounded)
            {
                // RUN
                if (!attacking && aTimer <= 0 && Vector3.Distance(tTarget.position, t.position) > 7)
                {
                    anim.index = 1;
                }
                // ATTACK
                else if(aTimer <= 0 && !attacking)
                {
                    StartCoroutine(Attack());
                }
                // IDLE
                else if(!attacking)
                {
                    // The cooldown only counts down in this branch, so after an attack the enemy
                    // idles for 1 second before it may act again; then within 7 units it attacks
                    // and beyond 7 it runs.
                    aTimer -= Time.deltaTime;
                    anim.index = 0;
                }
            }
            yield return null;
        }
    }

    IEnumerator Attack()
    {
        attacking = true;
        aTimer = 1;
        anim.index = 2;

        // Integer Random.Range excludes its upper bound, so this clip is one of entries 0 to 2 and
        // the later one is entry 3 or above; attacks needs at least four clips.
        a.clip = attacks[Random.Range(0, 3)];
        if (a.isPlaying)
            a.Stop();

        a.Play();
        yield return new WaitForSeconds(1);

        // ATTACK
        Collider[] colls = Physics.OverlapSphere(t.position, 8);
        for (int i = 0; i < colls.Length; i++)
        {
            // damageable and not me
            if (colls[i].attachedRigidbody && colls[i].attachedRigidbody != rb)
            {
                Vector3 dir = (colls[i].transform.position - t.position).normalized;
                colls[i].attachedRigidbody.AddForce(dir * 20, ForceMode.Impulse);
                colls[i].attachedRigidbody.AddTorque(Vector3.one * 90);

                IDamageable<Vector3> d = colls[i].GetComponent<IDamageable<Vector3>>();
                if(d != null)
                {
                    // The damage vector points from the hit object back toward the houndeye.
                    d.Damage(-dir);
                }
            }
        }

        a.clip = attacks[Random.Range(3, attacks.Length)];
        if (a.isPlaying)
            a.Stop();
        a.Play();

        // Clearing the flag lets HoundeyeAI resume, which idles until aTimer reaches zero.
        attacking = false;
    }

    private void FixedUpdate()
    {
        if(tTarget)
        {
            if (anim.index == 1 && grounded)
            {
                dir = (tTarget.position - t.position).normalized;
                // Projecting onto the horizontal plane keeps the push from lifting the body or
                // pressing it down when the target is higher or lower.
                dir = Vector3.ProjectOnPlane(dir, Vector3.up);
                rb.AddForce(dir * 1000);

                // Caps speed at runVel (10) each physics step despite the large force.
                rb.velocity = Vector3.ClampMagnitude(rb.velocity, runVel);
            }
            else
            {
                if (rb.velocity.sqrMagnitude != 0)
                {
                    // Outside the run state, a force opposite and proportional to velocity acts as
                    // a brake; nothing happens while there is no target.
                    rb.AddForce(-rb.velocity * 10);
                }
            }
        }
    }
}
