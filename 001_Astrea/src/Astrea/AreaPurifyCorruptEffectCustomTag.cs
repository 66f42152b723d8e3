/*
 * Builds the tooltip text for a tag tied to one AreaPurifyCorruptEffect, following that effect's
 * three description modes with -1 as the amount. Wave is checked before radiantBomb, so an effect
 * with both flags gets the wave text. Only the default text also includes the effect's name.
 */
using UnityEngine;
using UnityEngine.Localization.SmartFormat;
using Astrea.BattleActions;

namespace Astrea
{
  [CreateAssetMenu(fileName = "AreaPurifyCorruptEffectCustomTag", menuName = "Data/Battle/Battle Actions/Tags/AreaPurifyCorruptEffectCustomTag", order = 0)]
  public class AreaPurifyCorruptEffectCustomTag : Tag
  {
    [SerializeField] private AreaPurifyCorruptEffect areaPurifyCorruptEffect;

    public override string GetTagDescription()
    {
      BattleAction battleAction = areaPurifyCorruptEffect.BattleAction;
      if (areaPurifyCorruptEffect.Wave)
      {
        return Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(tagID + "_D"), battleAction.GetActionDescription(-1).RemoveLast(), ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedThenEnemyLoseAllEffect(areaPurifyCorruptEffect));
      }
      if (areaPurifyCorruptEffect.RadiantBomb)
      {
        return Smart.Format(base.GetTagDescription(), battleAction.GetActionDescription(-1));
      }
      return Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedWhenEnemyDefeatedTagBase(), areaPurifyCorruptEffect.GetEffectName(), battleAction.GetActionDescription(-1));
    }
  }
}
