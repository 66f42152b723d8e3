/*
 * Raises the blessing reward event with the blessing data of its linked OmenInstance when chosen.
 */
using GalreNia.Events;
using UnityEngine;

namespace Astrea
{
    public class OmenInstanceDebug : MonoBehaviour
    {
        [Header("Assets")]
        [SerializeField] private PlayerCurrentOmens playerCurrentOmens;
        [SerializeField] private OmenDataEvent OnOmenRewardChosen;
        [SerializeField] private OmenInstance omenInstance;

        public void OmenInstanceChosen()
        {
            OnOmenRewardChosen.Raise(omenInstance.OmenData);
        }
    }
}
