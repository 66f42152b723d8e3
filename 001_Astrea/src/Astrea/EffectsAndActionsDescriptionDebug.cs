/*
 * Fills two debug galleries on start: one pooled EffectInstance for each effect that has a sprite,
 * and one pooled 2D dice face for each battle action that has a sprite and is not hidden from the
 * debug list. Each pool is added before its objects are taken, because GetObject finds the pool by
 * the prefab's name.
 */
using Astrea.BattleActions;
using GalreNia;
using UnityEngine;

namespace Astrea
{
    public class EffectsAndActionsDescriptionDebug : MonoBehaviour
    {
        [Header("Effects")]
        [SerializeField] private EffectsList effectsList = null;
        [SerializeField] private Transform effectsHolder = null;
        [SerializeField] private GameObject effectInstancePrefab = null;

        [Header("Actions")]
        [SerializeField] private BattleActionsList battleActionsList = null;
        [SerializeField] private Transform battleActionsHolder = null;
        [SerializeField] private GameObject diceFaceInstance2DPrefab = null;

        private void Start()
        {
            // Init Effects
            // Init Pool
            ReferenceSingleton<PoolHandler>.Instance.AddPool(effectInstancePrefab);

            for (int i = 0; i < effectsList.effectsList.Count; i++)
            {
                // Effects with no sprite get no entry.
                if (effectsList.effectsList[i].EffectSprite != null)
                {
                    EffectInstance effectInstance = ReferenceSingleton<PoolHandler>.Instance.GetObject(effectInstancePrefab.name, effectsHolder).GetComponent<EffectInstance>();
                    effectInstance.Initialize(effectsList.effectsList[i], 5, null, null, false, false, false, -1);
                }
            }

            // Init Actions
            ReferenceSingleton<PoolHandler>.Instance.AddPool(diceFaceInstance2DPrefab);

            for (int i = 0; i < battleActionsList.battleActions.Count; i++)
            {
                BattleAction battleAction = battleActionsList.battleActions[i];
                // An action is hidden if either the action or its base data sets
                // DontShowOnDebugList, and is skipped when it has no base data.
                if (!battleAction.DontShowOnDebugList && battleAction.BaseBattleActionData != null && !battleAction.BaseBattleActionData.DontShowOnDebugList)
                {
                    if (battleAction.BaseBattleActionData.ActionSprite != null)
                    {

                        DiceFaceInstance2D diceFaceInstance = ReferenceSingleton<PoolHandler>.Instance.GetObject(diceFaceInstance2DPrefab.name, battleActionsHolder).GetComponent<DiceFaceInstance2D>();

                        // Builds a throwaway DiceFace named after the action so the preview can
                        // show it as discovered.
                        diceFaceInstance.Initialize(null, new DiceFace(battleAction.name, 5, battleAction), CompendiumItemState.Discovered);
                        // The forge control on the preview is hidden, since the gallery only shows
                        // the face.
                        diceFaceInstance.ForgeDiceFace.gameObject.SetActive(false);
                    }
                }
            }
        }
    }
}
