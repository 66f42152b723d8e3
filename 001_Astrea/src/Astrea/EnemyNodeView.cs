/*
 * Enemy battle node visual with no behaviour of its own beyond BattleNodeView.
 */
using UnityEngine;



using DG.Tweening;



using UnityEngine.UI;



namespace Astrea

{

    public class EnemyNodeView : BattleNodeView

    {

        public override void SetData(NodeViewData data)

        {

            base.SetData(data);

        }

    }

}
