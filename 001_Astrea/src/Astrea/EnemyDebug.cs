/*
 * Debug toggles for enemies, stored as an asset; ToggleAllEnemiesOneHP sets its flag directly.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(menuName = "Debug/Enemy Debug")]
    public class EnemyDebug : ScriptableObject
    {
        public bool invincible;
        public bool allEnemiesOneHP;

        public void ToggleAllEnemiesOneHP(bool toggle)
        {
            allEnemiesOneHP = toggle;
        }
    }
}
