/*
 * Asset that holds up to three effect prefabs, each with its own enable flag, and forwards get and
 * spawn requests to VFXHandler. The Get methods return whatever VFXHandler.GetVFX gives for the
 * prefab without checking any flag, while the Spawn methods do nothing when their flag is off. The
 * IsEnabled checks combine the flag with the global VFX switch, and the player-position variants
 * reach the same Spawn path through GetVFXOwnerPosition.
 */
using NaughtyAttributes;
using UnityEngine;

namespace Astrea
{
    using GalreNia;

    public class VFXSpawner : ScriptableObject
    {
        [Header("VFX")]
        [SerializeField] protected bool enableVFX;
        [SerializeField, ShowIf(nameof(enableVFX))] private GameObject vfxPrefab;
        [SerializeField] private bool enableSecondVFX;
        [SerializeField, ShowIf(nameof(enableSecondVFX))] private GameObject secondVfxPrefab;
        [SerializeField] private bool enableThirdVFX;
        [SerializeField, ShowIf(nameof(enableThirdVFX))] private GameObject thirdVfxPrefab;
        
        public GameObject VfxPrefab { get => vfxPrefab; }

        /// <summary>
        /// Ignores enableVFX; IsVFXEnabled is the check that covers both the flag and the global
        /// switch.
        /// </summary>
        public GameObject GetVFX(float storeDelay = 0)
        {
            return VFXHandler.Instance.GetVFX(vfxPrefab, storeDelay);
        }
        
        public GameObject GetVFX(Vector3 position, float storeDelay = 0)
        {
            return VFXHandler.Instance.GetVFX(vfxPrefab, position, storeDelay);
        }

        /// <summary>
        /// Does nothing while enableVFX is off; the global switch is not read here.
        /// </summary>
        public void SpawnVFX(Vector3 position, float storeDelay = 0)
        {
            if(enableVFX)
            {
                VFXHandler.Instance.SpawnVFX(vfxPrefab, position, storeDelay);
            }
        }

        public void SpawnVFX(float storeDelay = 0)
        {
            if(enableVFX)
            {
                VFXHandler.Instance.SpawnVFX(vfxPrefab, storeDelay);
            }
        }

        public void SpawnVFXOnPlayerPosition(float storeDelay = 0)
        {   
            // Going through SpawnVFX keeps the enableVFX check, and passing the player object
            // selects the lowered branch of GetVFXOwnerPosition.
            SpawnVFX(GetVFXOwnerPosition(BattleHandler.Instance.PlayerGameObject), storeDelay);
        }

        public bool IsVFXEnabled()
        {
            // True only when this asset's flag and the VFXHandler setting are both on.
            return enableVFX && VFXHandler.Instance.IsVFXEnabled();
        }

        /// <summary>
        /// The second and third prefabs follow the same pattern as the first, each gated by its own
        /// flag.
        /// </summary>
        public GameObject GetSecondVFX(float storeDelay = 0)
        {
            return VFXHandler.Instance.GetVFX(secondVfxPrefab, storeDelay);
        }
        
        public GameObject GetSecondVFX(Vector3 position, float storeDelay = 0)
        {
            return VFXHandler.Instance.GetVFX(secondVfxPrefab, position, storeDelay);
        }

        public void SpawnSecondVFX(Vector3 position, float storeDelay = 0)
        {
            if(enableSecondVFX)
            {
                VFXHandler.Instance.SpawnVFX(secondVfxPrefab, position, storeDelay);
            }
        }

        public void SpawnSecondVFX(float storeDelay = 0)
        {
            if(enableSecondVFX)
            {
                VFXHandler.Instance.SpawnVFX(secondVfxPrefab, storeDelay);
            }
        }

        public void SpawnSecondVFXOnPlayerPosition(float storeDelay = 0)
        {   
            SpawnSecondVFX(GetVFXOwnerPosition(BattleHandler.Instance.PlayerGameObject), storeDelay);
        }

        public bool IsSecondVFXEnabled()
        {
            return enableSecondVFX && VFXHandler.Instance.IsVFXEnabled();
        }

        public GameObject GetThirdVFX(float storeDelay = 0)
        {
            return VFXHandler.Instance.GetVFX(thirdVfxPrefab, storeDelay);
        }
        
        public GameObject GetThirdVFX(Vector3 position, float storeDelay = 0)
        {
            return VFXHandler.Instance.GetVFX(thirdVfxPrefab, position, storeDelay);
        }

        public void SpawnThirdVFX(Vector3 position, float storeDelay = 0)
        {
            if(enableThirdVFX)
            {
                VFXHandler.Instance.SpawnVFX(thirdVfxPrefab, position, storeDelay);
            }
        }

        public void SpawnThirdVFX(float storeDelay = 0)
        {
            if(enableThirdVFX)
            {
                VFXHandler.Instance.SpawnVFX(thirdVfxPrefab, storeDelay);
            }
        }

        public bool IsThirdVFXEnabled()
        {
            return enableThirdVFX && VFXHandler.Instance.IsVFXEnabled();
        }

        /// <summary>
        /// Every owner gets its position with SetZ(80f) applied, and the player is also moved 0.3
        /// down, so a player at y = 1 yields y = 0.7 while other owners keep their y.
        /// </summary>
        public Vector3 GetVFXOwnerPosition(GameObject VFXOwner)
        {
            // Compares object references, so only the exact battle player object takes this
            // branch.
            if(VFXOwner == BattleHandler.Instance.PlayerGameObject)
            {
                return VFXOwner.transform.position.SetZ(80f) + (Vector3.up * -0.3f);
            }
            else
            {
                return VFXOwner.transform.position.SetZ(80f);
            }
        }
    }
}
