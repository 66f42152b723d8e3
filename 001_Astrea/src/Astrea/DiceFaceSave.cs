/*
 * Serializable save record for one die face: its index and name, its primary action name and
 * value, and a flagged optional second action.
 */
using System;

namespace Astrea
{
	[Serializable]
	public class DiceFaceSave
	{
		public int FaceIndex;
		public string FaceName;
		public string BattleActionName;
		public int ActionValue;
		public bool EnableSecondAction;
		public string SecondBattleActionName;
		public int SecondActionValue;
	}
}
