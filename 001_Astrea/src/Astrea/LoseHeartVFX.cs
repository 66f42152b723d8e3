/*
 * Turns the lose-game particle object on or off to match the loseGame flag.
 */
using GalreNia;
using UnityEngine;

namespace Astrea
{
    public class LoseHeartVFX : MonoBehaviour
    {
        [SerializeField] private GameObject loseGameParticles;

        public void Initialize(bool loseGame)
        {
            loseGameParticles.SetActive(loseGame);
        }
    }
}
