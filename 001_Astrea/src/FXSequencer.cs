/*
 * Runs the steps in one coroutine. Each step waits its delay, then plays. Play and PlayReverse
 * each start their own coroutine, so a second call while one is running makes two sequences
 * overlap.
 */
using System.Collections;
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;

/// <summary>
/// Plays several FX players (any IPlayableComponent) one after another, each after its own delay;
/// reverse plays them back to front.
/// </summary>
public class FXSequencer : MonoBehaviour, IPlayableComponent
{
    [System.Serializable]
    public class Step
    {
        [Tooltip("A component that implements IPlayableComponent.")]
        public MonoBehaviour playable;
        [MinValue(0)] public float delayBefore;
    }

    [SerializeField] private List<Step> steps = new List<Step>();

    [Button("Play - (play mode only)")]
    public void Play()
    {
        StartCoroutine(PlayCoroutine(false));
    }

    [Button("Play Reverse - (play mode only)")]
    public void PlayReverse()
    {
        StartCoroutine(PlayCoroutine(true));
    }

    private IEnumerator PlayCoroutine(bool reverse)
    {
        for (int i = 0; i < steps.Count; i++)
        {
            // Reverse mirrors the index: with 3 steps, i = 0, 1, 2 reads steps 2, 1, 0. Each
            // step's delay still comes before that step.
            Step step = steps[reverse ? steps.Count - 1 - i : i];

            if (step.delayBefore > 0)
            {
                yield return new WaitForSeconds(step.delayBefore);
            }

            IPlayableComponent playable = step.playable as IPlayableComponent;
            // A step whose field is empty or lacks the interface is skipped, after its delay has
            // already been waited.
            if (playable == null)
            {
                continue;
            }

            if (reverse)
            {
                playable.PlayReverse();
            }
            else
            {
                playable.Play();
            }
        }
    }
}
