/*
 * Fires a ragdoll from a launch point when Fire is called. Start caches every Animator and the
 * first ProceduralPivotAnim found on this object or its children. Fire sets the fire trigger,
 * spawns the muzzle effect, asks CarlFactory for a ragdoll, pushes it along spawnTf.forward, plays
 * random clips and broadcasts RAGDOLL_SPAWNED. The victim and particle references stay set so the
 * removal coroutine can destroy them and send the animators back with the reset trigger.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Cannon : MonoBehaviour
{
    /// <summary>
    /// Hashed once for the whole class, so setting a trigger does no string lookup.
    /// </summary>
    static int _resetHash = Animator.StringToHash("Reset");
    static int _fireHash = Animator.StringToHash("Fire");

    public GameObject particleEffect = null;

    public Transform spawnTf = null;

    public float firePower = 0.0f;
    public ForceMode mode = ForceMode.Force;
    public bool applyToAll = false;

    public AudioClip[] fireVoiceClips = null;
    public AudioClip[] fireBoomClips = null;

    private Animator[] cannonAnimations = null;
    private ProceduralPivotAnim pivotAnim = null;

    private GameObject victim = null;
    private GameObject cannonParticles = null;

    private void Start()
    {
        cannonAnimations = gameObject.GetComponentsInChildren<Animator>();
        pivotAnim = gameObject.GetComponentInChildren<ProceduralPivotAnim>();
    }

    /// <summary>
    /// The pivot animation is paused only for the fire trigger and resumed for every other trigger.
    /// The same trigger is then set on every cached Animator.
    /// </summary>
    void ActivateAnimTriggers(int trigger)
    {
        if (trigger == _fireHash) pivotAnim.Pause();
        else pivotAnim.Resume();

        foreach (Animator a in cannonAnimations)
        {
            a.SetTrigger(trigger);
        }
    }

    public void Fire()
    {
        ActivateAnimTriggers(_fireHash);

        if (particleEffect != null)
        {
            // Placed at spawnTf, so the effect matches the ragdoll's spawn point and facing.
            cannonParticles = Instantiate(particleEffect, spawnTf.position, spawnTf.rotation);
        }

        if (particleEffect != null)
        {
            cannonParticles.SetActive(true);
        }

        // Start must have run first, because the trigger call above uses the cached animators and
        // pivot animation.
        victim = CarlFactory.Instance.CreateACarl(CarlFactory.CarlType.RagDoll, spawnTf.position, spawnTf.rotation);

        // The force points along the launch point's forward axis and is scaled by firePower. For
        // example, forward (0,0,1) with firePower 20 gives (0,0,20).
        Vector3 addAmount = spawnTf.forward * firePower;

        if(applyToAll)
        {
            // Every body part gets the same force. With 12 rigidbodies and ForceMode.Impulse, each
            // part gets the full 20-unit impulse, rather than 20 split across them.
            Rigidbody[] rigidbodies = victim.GetComponentsInChildren<Rigidbody>();
            for (int i = 0; i < rigidbodies.Length; ++i)
            {
                rigidbodies[i].AddForce(addAmount, mode);
            }
        }
        else
        {
            // Only the first rigidbody found in the hierarchy is pushed, and the joints drag the
            // other parts along.
            Rigidbody rb = victim.GetComponentInChildren<Rigidbody>();
            rb.AddForce(addAmount, mode);
        }

        if (fireVoiceClips.Length > 0) Audio.Instance.PlayClip(fireVoiceClips[UnityEngine.Random.Range(0, fireVoiceClips.Length)], 1, 1f);
        // The third argument is drawn from 0.9 to 1.1, so repeated shots don't sound identical.
        if (fireBoomClips.Length > 0) Audio.Instance.PlayClip(fireBoomClips[UnityEngine.Random.Range(0, fireBoomClips.Length)], 0, UnityEngine.Random.Range(0.9f, 1.1f));
       
        // Listeners get the new ragdoll GameObject as the message data.
        Dispatcher.Instance.DispatchMessage(Dispatcher.Messages.RAGDOLL_SPAWNED, victim);
    }

    public void ResetAnim()
    {
        ActivateAnimTriggers(_resetHash);
    }

    /// <summary>
    /// Waits 0.25 seconds, then destroys the last victim and the particle effect, each only if it
    /// still exists, and resets the animators.
    /// </summary>
    IEnumerator waitToRemoveVictim()
    {
        Debug.Log("Wait to Remove Victim!!!");
        yield return new WaitForSeconds(0.25f);
        if (victim != null)
        {
            Destroy(victim);
        }

        if(cannonParticles != null)
        {
            Destroy(cannonParticles);
        }

        ActivateAnimTriggers(_resetHash);
    }
}
