/*
 * Holds one area's settings as an editor-created asset: the environment prefab, a display name,
 * battle and boss-battle FMOD events, and an optional map ambience event. Values are set in the
 * inspector and only exposed through read-only properties.
 */
using AG.Localization.Table;
using FMODUnity;
using NaughtyAttributes;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "AreaEnviromentData", menuName = "Data/AreaEnviromentData")]
    public class AreaEnviromentData : ScriptableObject
    {
        [SerializeField]
        private GameObject enviromentPrefab;
        [SerializeField]
        private string areaName;
        
        // Battle FMOD Event Reference
        [SerializeField]
        private EventReference battleEventReference;
        [SerializeField]
        private EventReference battleBossEventReference;
        
        // Map Ambience FMOD Event Reference
        [SerializeField]
        private bool enableMapAmbienceEventReference;
        /// <summary>
        /// The inspector shows this field only while the flag above is ticked; the stored reference
        /// is still returned whether or not the flag is set.
        /// </summary>
        [SerializeField, ShowIf("enableMapAmbienceEventReference")]
        private EventReference mapAmbienceEventReference;

        public GameObject EnviromentPrefab => enviromentPrefab;
        public string AreaName => areaName;
        public EventReference BattleEventReference => battleEventReference;
        public EventReference BattleBossEventReference => battleBossEventReference;
        public bool EnableMapAmbienceEventReference => enableMapAmbienceEventReference;
        public EventReference MapAmbienceEventReference => mapAmbienceEventReference;
    }
}
