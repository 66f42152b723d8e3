/*
 * Marker effect with no behaviour beyond the base Effect; FrenzyEffect adds it when frenzy
 * triggers.
 */
using UnityEngine;
using UnityEngine.Localization.SmartFormat;
using Utils;

namespace Astrea
{
    [CreateAssetMenuAttribute(fileName = "FrenzyActiveEffect", menuName = "Data/Battle/Effects/Cellarius/FrenzyActive Effect")]
    public class FrenzyActiveEffect : Effect
    {

    }
}
