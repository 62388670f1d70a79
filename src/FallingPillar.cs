/*
 * Topples a pillar once, after a random delay, when a sheep or ball first enters its trigger. The
 * fall plays a sound, a "Fall" animation trigger and particles. A separate lethal collider can be
 * switched on or off through two public methods. The particles switch off when either child part
 * raises OnPillarDestruction.
 */
using System.Collections;
using UnityEngine;

public class FallingPillar : MonoBehaviour {
    public AudioClip pillarfall;
    public GameObject fallingPillarImpactParticles;
    public GameObject fallingPillarShakeParticles;
    public GameObject lethalCollider;

    public float minRandomDelay = 0.0f;
    public float maxRandomDelay = 3.0f;

    Animator animator;
    LowerPillar lowerPillar;
    UpperPillar upperPillar;
    public bool IsStanding { get; set; }

    public void Start()
    {
        animator = GetComponent<Animator>();
        audio.clip = pillarfall;
        lowerPillar = GetComponentInChildren<LowerPillar>();
        upperPillar = GetComponentInChildren<UpperPillar>();
        IsStanding = true;
        // The lethal collider starts off, so a standing pillar never kills.
        DisableLethalCollider();

        lowerPillar.OnPillarDestruction += DisableParticles;
        upperPillar.OnPillarDestruction += DisableParticles;
    }

    /// <summary>
    /// Unity runs this trigger handler as a coroutine. IsStanding is cleared before the wait, so
    /// entries during the delay start no second fall.
    /// </summary>
    public IEnumerator OnTriggerEnter(Collider c)
    {
        string tag = c.collider.tag;
        if (tag == "Sheep" || tag == "Ball")
        {
            if (IsStanding)
            {
                IsStanding = false;
                
                // With the defaults, the fall starts between 0 and 3 seconds after the first
                // entry.
                yield return new WaitForSeconds(Random.Range(this.minRandomDelay, this.maxRandomDelay));

                audio.Play();
                this.animator.SetTrigger("Fall");
                fallingPillarShakeParticles.SetActive(true);
                fallingPillarImpactParticles.SetActive(true);
            }
        }
    }

    public void EnableLethalCollider()
    {
        lethalCollider.SetActive(true);
    }

    public void DisableLethalCollider()
    {
        lethalCollider.SetActive(false);
    }

    private void DisableParticles()
    {
        fallingPillarImpactParticles.SetActive(false);
        fallingPillarShakeParticles.SetActive(false);
    }
}
