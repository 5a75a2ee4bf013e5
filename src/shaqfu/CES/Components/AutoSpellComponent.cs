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
						switch (param.name)
						{
							case "type": spell.type = param.GetString; break;
							case "modGroup": spell.modGroup = param.GetString; break;
							case "minEnergy": spell.minEnergy = param.GetFloat; break;
							case "maxEnergy": spell.maxEnergy = param.GetFloat; break;
							case "minHealth": spell.minHealth = param.GetFloat; break;
							case "maxHealth": spell.maxHealth = param.GetFloat; break;
						}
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
