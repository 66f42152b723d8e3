/*
 * Omen tile for the compendium whose description panel shows button description data instead of
 * the omen once SetButtonDescriptionData has been called. Nothing here resets that choice.
 * Position overrides are applied first in either case.
 */
using UnityEngine;
using UnityEngine.Rendering;
using TMPro;

namespace Astrea
{
	public class OmenInstanceCompendium : OmenInstance
	{
		ButtonDescriptionData buttonDescriptionData;
		bool useButtonDescriptionData;
		public void SetButtonDescriptionData(ButtonDescriptionData buttonDescriptionData)
		{
			this.buttonDescriptionData = buttonDescriptionData;
			useButtonDescriptionData = true;
		}

		public override void InitializeActionDescriptionPanel()
		{
			if (positionOverride == true)
			{
				actionDescriptionPanel.OverridePositions(transformPositionOverrides);
			}

			if(useButtonDescriptionData) 
			{
				actionDescriptionPanel.InitializeButtonDescription(buttonDescriptionData, -1);
			} 
			else 
			{
				actionDescriptionPanel.InitializeOmenInstance(omenData, tooltipUpAlignment, false, this);
			}
		}
	}
}
