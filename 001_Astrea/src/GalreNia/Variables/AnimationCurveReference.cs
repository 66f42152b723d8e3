/*
 * A ScriptableObject asset that holds an AnimationCurve value and is created from the Assets menu.
 * SetValue stores a new curve only while externalSet is true; otherwise it logs the refusal and
 * keeps the old curve.
 */
namespace GalreNia.Variables
{
    using NaughtyAttributes;
    using UnityEngine;

    [CreateAssetMenu(menuName = "Variables References/AnimationCurve Reference")]
    public class AnimationCurveReference : ScriptableObject
    {
        [Header("Variable")]
        [SerializeField] private bool externalSet = false;

        /// <summary>
        /// NaughtyAttributes hides this field in the Inspector once externalSet is turned on.
        /// </summary>
        [SerializeField] [HideIf("externalSet")] private AnimationCurve value;

        public AnimationCurve Value => value;

        public void SetExternalSet(bool value)
        {
            externalSet = value;
        }

        public void SetValue(AnimationCurve value)
        {
            if (externalSet)
            {
                Debug.LogFormat("Setting AnimationCurve Value to {0}", value);
                // AnimationCurve is a class, so the stored curve is the caller's own object, and
                // later edits to it show through Value.
                this.value = value;
            }
            else
            {
                Debug.Log($"Cannot set {name} from external source, because bool externalSet is false");
            }
        }
    }
}
