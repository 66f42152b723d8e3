/*
 * Purifies a target, marks it with one stack of the Indigo Rite effect and gives the source an
 * Indigo Rite die. After a short delay it checks whether every active unit carries that effect; if
 * so, the player gains one Indigo Soul stack and draws drawAmount dice. The die given is the
 * original of the die being cast when the late action instance is a die. Otherwise it is the
 * IndigoRiteDie looked up in the player dice list.
 */
using UnityEngine;
using GalreNia;
using GalreNia.Variables;
using GalreNia.Events;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "IndigoRiteAction", menuName = "Data/Battle/Battle Actions/Cellarius/IndigoRite Action")]
    public class IndigoRiteAction : BattleAction
    {
        [Header("Purify Action")]
        [SerializeField] private PurifyAction purifyAction;
        [SerializeField] private GameObjectReference playerGameObjectReference;
        [SerializeField] private DefaultEffectAction indigoRiteAction;
        [SerializeField] private CurrentActiveUnits currentActiveUnits;
        [SerializeField] private Effect indigoRiteEffect;
        [SerializeField] private DefaultEffectAction indigoSoulAction;
        [SerializeField] private DrawAction drawAction;
        [SerializeField] private int drawAmount = 1;
        [SerializeField] private HexAction gainIndigoRiteDieAction;

        public PurifyAction PurifyAction { get { return purifyAction; } }
        public DefaultEffectAction IndigoRiteEffectAction { get { return indigoRiteAction; } }
        public int DrawAmount { get { return drawAmount; } }

        public override void CastTargetAmount(GameObject target, int purifyAmount, GameObject source)
        {
            purifyAction.CastTargetAmount(target, purifyAmount, source);

            indigoRiteAction.CastTargetAmount(target, 1, source);

            Dice indigoRiteDie = null;
            if (ReferenceSingleton<BattleHandler>.Instance.LateCurrentActionInstance is DiceInstance diceInstance)
            {
                indigoRiteDie = diceInstance.OriginalDice;
            }
            else
            {
                indigoRiteDie = ReferenceSingleton<AssetsReference>.Instance.AllPlayerDicesList.GetDice("IndigoRiteDie");
            }

            gainIndigoRiteDieAction.CastWithRuntimeDie(source, indigoRiteDie);

            // Run after a 0.4 delay rather than inline, so the check sees the Indigo Rite mark
            // applied above.
            InvokeAlternatives.Invoke(CoroutineHandler.Instance, 0.4f, () => IndigoRiteTriggerCheck());
        }

        public void IndigoRiteTriggerCheck()
        {
            // A single unit without the effect blocks the reward. The soul stack always goes to
            // the referenced player object, not to the source.
            if (currentActiveUnits.EveryTargetHasIndigoRite(indigoRiteEffect))
            {
                indigoSoulAction.CastTargetAmount(playerGameObjectReference.value, 1);
                drawAction.CastAmount(drawAmount);
            }
        }
    }
}
