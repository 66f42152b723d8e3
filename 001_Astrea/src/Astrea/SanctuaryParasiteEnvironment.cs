/*
 * Crossfades a corrupted set of sprites into a purified set over 2.5 seconds once the Sanctuary
 * Parasite is purified, then switches the corrupted set off.
 */
using UnityEngine;

namespace Astrea
{
    public class SanctuaryParasiteEnvironment : EnemyEnvironment
    {
        [Header("Sprites")]
        [SerializeField] private SpriteRenderer[] corruptedSprites;
        [SerializeField] private GameObject corruptedSpritesGameObject;
        [SerializeField] private SpriteRenderer[] purifiedSprites;
        [SerializeField] private GameObject purifiedSpritesGameObject;

        public void OnSanctuaryParasitePurified()
        {            
            // The object and the purified root are switched on first so the purified sprites can
            // be seen while their alpha rises from 0.
            gameObject.SetActive(true);
            purifiedSpritesGameObject.SetActive(true);

            StartCoroutine(CoroutineUtility.CurveRoutine(2.5f, (t, v) =>
            {
                for (int i = 0; i < corruptedSprites.Length; i++)
                {
                    corruptedSprites[i].SetAlpha(Mathf.Lerp(1, 0, v));
                }

                for (int i = 0; i < purifiedSprites.Length; i++)
                {
                    purifiedSprites[i].SetAlpha(Mathf.Lerp(0, 1, v));
                }

            }, () =>
            {
                // Runs once the fade ends, leaving only the purified sprites active.
                corruptedSpritesGameObject.SetActive(false);
            }));
        }
    }
}
