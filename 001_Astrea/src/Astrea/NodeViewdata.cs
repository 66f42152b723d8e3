/*
 * ScriptableObject asset describing how a node looks and sounds: the icon IconNodeView shows,
 * optional boss data and an optional sound for when the node is pressed.
 */
using NaughtyAttributes;



using GalreNia.Variables;



using UnityEngine;



namespace Astrea

{

    [CreateAssetMenu(fileName = "NodeViewData", menuName = "Data/Map/" + nameof(NodeViewData))]

    public class NodeViewData : ButtonDescriptionData

    {

        [Header("Node View Data")]

        public Sprite Icon;



        [SerializeField] bool isBoss;

        [ShowIf(nameof(isBoss))] public CorruptedAnimalData BossData;



        [Header("SFX")]

        [SerializeField] bool enableOnNodePressedSFX;

        [SerializeField, ShowIf(nameof(enableOnNodePressedSFX))] FMODEventReferenceReference onNodePressedSFX;



        public void PlayOnNodePressedSFX()

        {

            // Node.NodePressed calls this on every accepted press; when the flag is off, nothing
            // plays.
            if (enableOnNodePressedSFX)

            {

                SFXHandler.Instance.PlaySFX(onNodePressedSFX.Value);

            }

        }

    }

}
