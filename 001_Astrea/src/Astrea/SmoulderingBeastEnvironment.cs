/*
 * Fades the corrupted sprites out over 2.5 seconds once the Smouldering Beast is purified.
 */
using UnityEngine;

namespace Astrea
{
    public class SmoulderingBeastEnvironment : EnemyEnvironment
    {
        [Header("Sprites")]
        [SerializeField] private SpriteRenderer[] corruptedSprites;

        public void OnSmoulderingBeastPurified()
        {
            gameObject.SetActive(true);

            // With no completion callback, the sprites stay active at zero alpha after the fade.
            StartCoroutine(CoroutineUtility.CurveRoutine(2.5f, (t, v) =>
            {
                for (int i = 0; i < corruptedSprites.Length; i++)
                {
                    corruptedSprites[i].SetAlpha(Mathf.Lerp(1, 0, v));
                }

            }));
        }
    }
}
