/*
 * Maps a Rewired joystick binding to the sprite that shows it on screen. This ScriptableObject
 * holds one ControllerEntry per hardware map, and each entry holds GlyphEntry items keyed by
 * element identifier id. A lookup goes from the bound controller's hardware GUID to its entry,
 * then to the element, then to the sprite for the axis range. GetFallbackControllerIcon starts
 * from an action id instead. It searches the user data of Rewired's InputManager for the first
 * binding of that action on the platform's controller.
 */
using Rewired;
using Rewired.Data.Mapping;
using System;
using UnityEngine;

namespace Astrea
{
	[CreateAssetMenu(fileName = "JoystickGlyphs", menuName = "Data/Input/JoystickGlyphs")]
	public class JoystickGlyphs : ScriptableObject
	{
		/// <summary>
		/// Used when no entry's hardware map has the GUID of the bound controller; its own GUID is
		/// then looked up again in controllerEntries.
		/// </summary>
		[SerializeField]
		private HardwareJoystickMap unknownJoystick = default;
		[SerializeField]
		private ControllerEntry[] controllerEntries = default;

		public Sprite GetGlyph(ActionElementMap actionElementMap)
		{
			if (actionElementMap == null)
			{
				throw new NullReferenceException("actionElementMap");
			}

			// Only joystick maps carry a hardware GUID that can match controllerEntries, so other
			// controller types get null with a warning.
			if (actionElementMap.controllerMap.controllerType != ControllerType.Joystick)
			{
				Debug.LogWarning("Must be a Joystick Map");

				return null;
			}

			return GetGlyph(actionElementMap.controllerMap.hardwareGuid, actionElementMap.elementIdentifierId, actionElementMap.axisRange);
		}

		private Sprite GetGlyph(Guid joystickGuid, int elementIdentifierId, AxisRange axisRange)
		{
			for (int i = 0; i < controllerEntries.Length; i++)
			{
				// Null entries and entries without a hardware map are skipped. The first entry
				// whose GUID matches wins, even if its element lookup then returns null.
				if (controllerEntries[i] == null || controllerEntries[i].joystick == null || controllerEntries[i].joystick.Guid != joystickGuid)
				{
					continue;
				}

				return controllerEntries[i].GetGlyph(elementIdentifierId, axisRange);
			}

			return GetGlyph(unknownJoystick.Guid, elementIdentifierId, axisRange);
		}

		private ControllerEntry TryGetPS4SwappedIcons(ControllerEntry controllerEntry)
		{
			if (controllerEntry.name == "Sony Dual Shock 4" && ReferenceSingleton<InputManager>.Instance.GetConfirmAndCancelReversed())
			{
				foreach (ControllerEntry entry in controllerEntries)
				{
					if (entry.name == "Sony Dual Shock 4 (Swapped)")
					{
						return entry;
					}
				}
			}

			return null;
		}

		public Sprite GetFallbackControllerIcon(int actionId)
		{
			string controller_name = GetPlatformControllerEntry();

			//? Get Controller Matching Current Platform
			ControllerEntry fallbackController = null;
			foreach (var controller in controllerEntries)
			{
				// The loop has no break, so if several entries share the name, the last one is
				// kept.
				if (controller.name == controller_name)
				{
					fallbackController = controller;
				}
			}

			//? No Fallback Icon was found.
			if (fallbackController == null)
			{
				return null;
			}

			var inputManager = FindObjectOfType<Rewired.InputManager>();
			if (inputManager == null)
			{
				return null;
			}

			//? Get ElementMap From actionId
			bool found = false;
			int element = -1;
			AxisRange range = default;

			// Every map category is crossed with every joystick layout. The found flag keeps the
			// first matching binding in that order, so later maps cannot replace it.
			foreach (InputMapCategory category in ReInput.mapping.MapCategories)
			{
				foreach (InputLayout layout in ReInput.mapping.MapLayouts(ControllerType.Joystick))
				{
					ControllerMap_Editor controllerMap = inputManager.userData.GetJoystickMap(category.id, fallbackController.joystick.Guid, layout.id);

					if (controllerMap == null)
					{
						continue;
					}

					foreach (ActionElementMap elementMap in controllerMap.ActionElementMaps)
					{
						if (elementMap.actionId == actionId && !found)
						{
							found = true;
							element = elementMap.elementIdentifierId;
							range = elementMap.axisRange;
						}
					}
				}
			}

			if (!found)
			{
				Debug.Log("[KF Glyph] No map found");
				return null;
			}

			return fallbackController.GetGlyph(element, range);
		}


		/// <summary>
		/// Has to return name of controller to search in controllerEntries.
		/// </summary>
		private string GetPlatformControllerEntry()
		{
			return "Xbox One";
		}

		[Serializable]
		private class ControllerEntry
		{
			public string name;
			public Rewired.Data.Mapping.HardwareJoystickMap joystick;

			public GlyphEntry[] glyphs;

			/// <summary>
			/// Returns the sprite of the first non-null glyph with this element id, or null if the
			/// array is missing or no glyph matches.
			/// </summary>
			public Sprite GetGlyph(int elementIdentifierId, AxisRange axisRange)
			{
				if (glyphs == null)
				{
					return null;
				}

				for (int i = 0; i < glyphs.Length; i++)
				{
					if (glyphs[i] == null || glyphs[i].elementIdentifierId != elementIdentifierId)
					{
						continue;
					}

					return glyphs[i].GetGlyph(axisRange);
				}

				return null;
			}
		}

		[Serializable]
		private class GlyphEntry
		{
			public int elementIdentifierId;
			public Sprite glyph;
			public Sprite glyphPos;
			public Sprite glyphNeg;

			public Sprite GetGlyph(AxisRange axisRange)
			{
				// A half-axis binding falls back to the full sprite when no directional one is
				// set: Positive with glyphPos null returns glyph. Any other range gives null.
				switch (axisRange)
				{
					case AxisRange.Full:
						return glyph;
					case AxisRange.Positive:
						return (glyphPos != null) ? glyphPos : glyph;
					case AxisRange.Negative:
						return (glyphNeg != null) ? glyphNeg : glyph;
					default:
						return null;
				}
			}
		}
	}
}
