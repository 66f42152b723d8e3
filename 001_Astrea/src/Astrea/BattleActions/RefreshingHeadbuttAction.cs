/*
 * A wave-based purify whose threshold action raises the OnResetUsedRunes event. refreshAction is
 * only exposed through its property here.
 */
using GalreNia.Events;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "RefreshingHeadbuttAction", menuName = "Data/Battle/Battle Actions/Cellarius/RefreshingHeadbutt Action")]
    public class RefreshingHeadbuttAction : PurifyMinimunWaveAction
    {
        [Header("Reset Used Runes")]
        [SerializeField] private VoidEvent OnResetUsedRunes;
        [SerializeField] private RefreshAction refreshAction;

        public RefreshAction RefreshAction { get { return refreshAction; } }

        public override void MinimunWaveAction(GameObject source)
        {
            OnResetUsedRunes.Raise();
        }
    }
}
