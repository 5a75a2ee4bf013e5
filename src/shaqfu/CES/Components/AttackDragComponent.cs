using System.Collections.Generic;
using com.lordazo.DRAROLOR.CES.Components;

namespace com.lordazo.shaqfu.CES.Components
{
	/// <summary>
	/// Entities an attack drags along (EntitiesList). DirtyClear asks for them to be let go, when
	/// the finishModGroup mods are applied to each.
	/// </summary>
	public struct AttackDragComponent : IDefaultValueComponent, IResetableComponent
	{
		public string finishModGroup;

		public List<int> EntitiesList { get; set; }
		public bool DirtyClear { get; set; }

		public void ApplyDefault(int entityIndex = -1)
		{
			if (EntitiesList == null) EntitiesList = new List<int>();
		}

		public void Reset()
		{
			if (EntitiesList != null) EntitiesList.Clear();
			DirtyClear = false;
		}
	}
}
