/*
 * RuntimeOmenData pairs an omen asset with a per-run counter. RuntimeOmenDataSave keeps the same
 * counter but refers to the omen by name, which suits serialization. RuntimeOmenDataSaves wraps a
 * list of saves into a single serializable object.
 */
using System.Collections.Generic;

namespace Astrea
{
	[System.Serializable]
	public class RuntimeOmenData
	{
		public OmenData OmenData;
		public int OmenCounter;

		public RuntimeOmenData(OmenData OmenData, int OmenCounter = 0)
		{
			this.OmenData = OmenData;
			this.OmenCounter = OmenCounter;
		}
	}

	[System.Serializable]
	public class RuntimeOmenDataSaves
	{
		public List<RuntimeOmenDataSave> RuntimeOmenDataSaveList = new List<RuntimeOmenDataSave>();
	}

	[System.Serializable]
	public class RuntimeOmenDataSave
	{
		public string OmenDataName;
		public int OmenCounter;

		public RuntimeOmenDataSave(string OmenDataName, int OmenCounter)
		{
			this.OmenDataName = OmenDataName;
			this.OmenCounter = OmenCounter;
		}
	}
}
