using System.Collections.Generic;
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.CES.Model;

namespace com.lordazo.shaqfu.CES.Components
{
	/// <summary>
	/// Drops loot. With healthStep above 0 the "loot" group drops each time health falls another
	/// step; otherwise the group named in DirtyGroup drops once. Every parameter group is one
	/// LootSpawnObject (name, chance, socket) filed under the group's name.
	/// </summary>
	public struct LootGenerationComponent : IDefaultValueComponent, IParamGroupComponent
	{
		public float healthStep;
		public float dy;
		public float horizontalSpeed;
		public float verticalSpeed;

		public Dictionary<string, LootSpawnObject[]> lootGroups;

		public float NextHealth { get; set; }
		public string DirtyGroup { get; set; }

		public void SetupParamGroups(ParametersGroupSL[] paramGroups)
		{
			Dictionary<string, List<LootSpawnObject>> groups = new Dictionary<string, List<LootSpawnObject>>();
			foreach (ParametersGroupSL group in paramGroups)
			{
				LootSpawnObject loot = new LootSpawnObject { Chance = 1f };
				if (group.parameters != null)
				{
					foreach (ParameterValueSL param in group.parameters)
					{
						switch (param.name)
						{
							case "name": loot.Name = param.GetString; break;
							case "chance": loot.Chance = param.GetFloat; break;
							case "socket": loot.Socket = param.GetString; break;
						}
					}
				}
				if (!groups.ContainsKey(group.name)) groups[group.name] = new List<LootSpawnObject>();
				groups[group.name].Add(loot);
			}
			lootGroups = new Dictionary<string, LootSpawnObject[]>();
			foreach (KeyValuePair<string, List<LootSpawnObject>> it in groups)
			{
				lootGroups[it.Key] = it.Value.ToArray();
			}
		}

		public void ApplyDefault(int entityIndex = -1)
		{
			if (lootGroups == null) lootGroups = new Dictionary<string, LootSpawnObject[]>();
		}
	}
}
