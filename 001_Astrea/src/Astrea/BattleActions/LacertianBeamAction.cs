/*
 * Beam action whose lightning strike count comes from link effects on the active companions.
 * GetLinkAmount sums those links and adds a bonus when the total is exactly 8, and casting
 * requires at least one link. Without VFX, CastTargetAmount fires the purified lightning at once.
 * With VFX, it blocks interaction, aims a pooled beam using the table entry for the target's
 * position, and shows a link visual for each companion with links. After vfxDelay it spawns a
 * second effect and fires the lightning, and its completion callback pools both effects.
 */
using System;
using GalreNia;
using GalreNia.Variables;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "LacertianBeamAction", menuName = "Data/Battle/Battle Actions/Hevelius/LacertianBeam Action")]
    public class LacertianBeamAction : BattleAction
    {
        [Header("Link Beam")]
        [SerializeField] private CurrentCompanions currentCompanions;
        /// <summary>
        /// Bonus added to the link total only when that total is exactly 8.
        /// </summary>
        [SerializeField] private int additionalTimesAmount = 6;
        
        [Header("Purify Action")]
        [SerializeField] private PurifiedLightningAction purifiedLightningAction;
        
        [Header("Description")]
        [SerializeField] private PurifyAction purifyAction;

        [Header("VFX")]
        [SerializeField] private float vfxDelay;
        /// <summary>
        /// Table that maps an enemy's 2D position to the beam's X scale and Z rotation;
        /// GetEnemyPositionBeamScale matches positions exactly.
        /// </summary>
        [SerializeField] private EnemyPositionBeamScale[] enemyPositionBeamScales;

        [Serializable]
        public class EnemyPositionBeamScale
        {
            [SerializeField] private TransformReference enemyPositionTransformReference;
            public Vector2 enemyPosition => enemyPositionTransformReference.value.position;
            public float xScaleBeam;
            public float zRotationBeam;
        }

        public int AdditionalTimesAmount => additionalTimesAmount;
        public PurifyAction PurifyAction => purifyAction;
        
        public override bool CheckConditionToBeCasted(bool playerHand, DiceOwnerEnum diceOwnerEnum)
        {
            return GetLinkAmount() > 0;
        }

        public int GetLinkAmount()
        {
            var totalAmount = 0;
            for (int i = 0; i < currentCompanions.ActiveCompanions.Count; i++)
            {
                var companionEffects = currentCompanions.ActiveCompanions[i].GetComponent<CompanionEffects>();
                totalAmount += companionEffects.IsLinksActiveGetAmount();
            }

            // Example: two companions with 4 links each give 8, plus the default 6 gives 14; a
            // total of 7 or 9 stays unchanged.
            if (totalAmount == 8)
            {
                totalAmount += additionalTimesAmount;
            }
            return totalAmount;
        }

        public override void CastTargetAmount(GameObject target, int purifyAmount, GameObject source)
        {
            if (IsVFXEnabled())
            {
                PlaySFXWithParameter("release");
                
                ReferenceSingleton<GameStateManager>.Instance.SetNoInteractionState();
                var vfx = GetVFX();
                
                // The beam is the first child of the VFX root's first child; its scale and
                // rotation come from the table entry for the target's position.
                var beam = vfx.transform.GetChild(0).GetChild(0);
                EnemyPositionBeamScale enemyPositionBeamScale = GetEnemyPositionBeamScale(target);
                beam.SetLocalScaleX(enemyPositionBeamScale.xScaleBeam);
                beam.SetLocalEulerAnglesZ(enemyPositionBeamScale.zRotationBeam);
                
                var particleEmissionController = vfx.GetComponent<ParticleEmissionController>();
                particleEmissionController.SetActive(true);

                // The last two children under the same first child are the left and right link
                // visuals; both are hidden here and re-enabled below as needed.
                var children = vfx.transform.GetChild(0).GetChildren();
                var leftLink = children[^2].gameObject;
                var rightLink = children[^1].gameObject;
                
                leftLink.SetActive(false);
                rightLink.SetActive(false);
                
                var firstCompanion = currentCompanions.ActiveCompanions[0];
                // With two companions, each side lights up if that companion has links; otherwise
                // only the first companion is checked, and its PositioningIndex of 0 picks the
                // left side, any other value the right.
                if (currentCompanions.ActiveCompanions.Count == 2)
                {
                    if (firstCompanion.GetComponent<CompanionEffects>().IsLinksActiveGetAmount() > 0)
                    {
                        leftLink.SetActive(true);
                    }
                    if (currentCompanions.ActiveCompanions[1].GetComponent<CompanionEffects>().IsLinksActiveGetAmount() > 0)
                    {
                        rightLink.SetActive(true);
                    }
                }
                else
                {
                    if (firstCompanion.GetComponent<CompanionEffects>().IsLinksActiveGetAmount() > 0)
                    {
                        if (firstCompanion.GetComponent<CompanionInitializer>().PositioningIndex == 0)
                        {
                            leftLink.SetActive(true);
                        }
                        else
                        {
                            rightLink.SetActive(true);
                        }
                    }
                }

                // GetLinkAmount is called again inside this delayed callback, so the strike count
                // reflects links when the lightning fires, not when the cast started.
                InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance, vfxDelay, () =>
                {
                    var secondVFX = GetSecondVFX(GetVFXOwnerPosition(target));
                    var secondVFXParticleEmissionController = secondVFX.GetComponent<ParticleEmissionController>();
                    secondVFXParticleEmissionController.SetActive(true);
                    // The final callback stops both emitters, stores both effects back in the pool
                    // and sets the release SFX parameter to 1.
                    purifiedLightningAction.SingleTargetCastDefault(target, GetLinkAmount(), purifyAmount, source, null, null, () =>
                    {
                        particleEmissionController.SetActive(false);
                        secondVFXParticleEmissionController.SetActive(false);
                        ReferenceSingleton<PoolHandler>.Instance.StoreObject(vfx, 0.5f);
                        ReferenceSingleton<PoolHandler>.Instance.StoreObject(secondVFX, 0.5f);
                        SetSFXWithParameter("release", 1);
                    });
                });
            }
            else
            {
                // Without VFX the lightning fires immediately with the same link count and purify
                // amount.
                purifiedLightningAction.SingleTargetCastDefault(target, GetLinkAmount(), purifyAmount, source);
            }
        }

        public EnemyPositionBeamScale GetEnemyPositionBeamScale(GameObject target)
        {
            // Linear scan with exact Vector2 equality; returns the first match, or null when the
            // target sits at no configured position.
            for (int i = 0; i < enemyPositionBeamScales.Length; i++)
            {
                if ((Vector2)target.transform.position == enemyPositionBeamScales[i].enemyPosition)
                {
                    return enemyPositionBeamScales[i];
                }
            }

            return null;
        }
    }
}
