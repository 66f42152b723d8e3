/*
 * Defeat effect that shows its boss particles only when Initialize receives true.
 */
using UnityEngine;

namespace Astrea
{
    public class EnemyDefeatedVFX : MonoBehaviour
    {
        [SerializeField] private GameObject bossParticles;

        public void Initialize(bool boss)
        {
            bossParticles.SetActive(boss);
        }
    }
}
