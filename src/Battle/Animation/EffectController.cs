/*
 * Plays one pooled visual effect and returns it to the pool when it finishes. StartEffect triggers
 * the "Play" state on every listed Animator, starts the particle system, and restarts a single
 * wait coroutine. That coroutine waits for the last Animator to enter "Play" and takes the longer
 * of its state length and the particle duration. It lets that time pass, then calls StopEffect,
 * which despawns the effect through AnimationBattleController's pool or just deactivates it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EffectController : MonoBehaviour, IEffect
{
    [SerializeField] private EffectID effectID;
    [SerializeField] private ParticleSystem effectPS;
    [SerializeField] private List<Animator> animators;

    private Coroutine WaitCrt;

    public void StartEffect()
    {
        if (animators != null && animators.Count > 0)
        {
            foreach (var anim in animators)
            {
                anim.Play("Play");
            }
        }

        if (effectPS != null)
        {
            effectPS.Play();
        }

        // Stopping the previous wait keeps a restarted effect from being despawned early by the
        // old timer.
        if (WaitCrt != null)
        {
            StopCoroutine(WaitCrt);
            WaitCrt = null;
        }

        WaitCrt = StartCoroutine(WaitForEndEffect());
    }

    public void StopEffect()
    {
        if (AnimationBattleController.Instance.EffectsPool != null)
        {
            AnimationBattleController.Instance.EffectsPool.Despawn(transform);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    private IEnumerator WaitForEndEffect()
    {
        float animLength = 0f;
        float psLength = 0f;

        if (animators != null && animators.Count > 0)
        {
            // Only the last Animator in the list is checked, both for entering the state and for
            // its length.
            while (!animators[animators.Count - 1].GetCurrentAnimatorStateInfo(0).IsName("Play"))
            {
                yield return null;
            }
            animLength = animators[animators.Count - 1].GetCurrentAnimatorStateInfo(0).length;
        }

        if (effectPS != null)
        {
            psLength = effectPS.main.duration;
        }

        // For example, a 1.5 s state and a 2 s particle duration keep the effect alive for about 2
        // s.
        float duration = (animLength > psLength) ? animLength : psLength;
        float timer = 0.0f;

        while (timer <= duration)
        {
            timer += Time.deltaTime;
            yield return null;
        }
        StopEffect();
    }
}
