using System.Collections.Generic;
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.CES.Model;

namespace com.lordazo.shaqfu.CES.Components
{
	/// <summary>
	/// Spells cast by themselves: each frame the mana spell spends amount of resourceKey to apply
	/// modGroup; every parameter group is an AutoSpellObject (type, modGroup, minEnergy, maxEnergy,
	/// minHealth, maxHealth). ActiveSpells are those applied now.
	/// </summary>
	public struct AutoSpellComponent : IDefaultValueComponent, IParamGroupComponent
	{
		public string resourceKey;
		public string modGroup;
		public int amount;

		public AutoSpellObject[] Spells;
		public List<AutoSpellObject> ActiveSpells;

		public void SetupParamGroups(ParametersGroupSL[] paramGroups)
		{
			List<AutoSpellObject> spells = new List<AutoSpellObject>();
			foreach (ParametersGroupSL group in paramGroups)
			{
				AutoSpellObject spell = new AutoSpellObject();
				if (group.parameters != null)
				{
					foreach (ParameterValueSL param in group.parameters)
					{
						ParameterValueSL.SetObjectParameters(typeof(AutoSpellObject), spell, param);
					}
				}
				spells.Add(spell);
			}
			Spells = spells.ToArray();
		}

		public void ApplyDefault(int entityIndex = -1)
		{
			if (ActiveSpells == null) ActiveSpells = new List<AutoSpellObject>();
		}
	}
}
