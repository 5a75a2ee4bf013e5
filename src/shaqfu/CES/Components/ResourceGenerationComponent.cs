using System;
using System.Collections.Generic;
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.CES.Model;

namespace com.lordazo.shaqfu.CES.Components
{
	/// <summary>
	/// change applies the value as a change; set replaces the value.
	/// </summary>
	public enum ResourceGenerationType
	{
		change,
		set
	}

	/// <summary>
	/// Whether the filter list selects matching entries or leaves them out.
	/// </summary>
	public enum ResourceGenerationFilterType
	{
		include,
		exclude
	}

	/// <summary>
	/// Resources an entity grants on its events. Every parameter group is one
	/// ResourceGenerationObject (key, amount, generationType, filterType, filterList,
	/// targetManaPool), filed under the group's name ("death", "onHit", "attack"). AddDirtyFlag
	/// queues a group to run; TargetEntityIndex is the entity whose pool "entity" grants go to.
	/// </summary>
	public struct ResourceGenerationComponent : IDefaultValueComponent, IParamGroupComponent
	{
		public Dictionary<string, List<ResourceGenerationObject>> groupDictionary;
		public List<ResourceDirtyFlag> DirtyFlags;
		public int TargetEntityIndex;

		public void SetupParamGroups(ParametersGroupSL[] paramGroups)
		{
			if (groupDictionary == null) groupDictionary = new Dictionary<string, List<ResourceGenerationObject>>();
			foreach (ParametersGroupSL group in paramGroups)
			{
				ResourceGenerationObject generation = new ResourceGenerationObject();
				if (group.parameters != null)
				{
					foreach (ParameterValueSL param in group.parameters)
					{
						switch (param.name)
						{
							case "key": generation.Key = param.GetString; break;
							case "amount": generation.Amount = param.GetInt; break;
							case "generationType": generation.GenerationType = (ResourceGenerationType) Enum.Parse(typeof(ResourceGenerationType), param.GetString); break;
							case "filterType": generation.FilterType = (ResourceGenerationFilterType) Enum.Parse(typeof(ResourceGenerationFilterType), param.GetString); break;
							case "filterList": generation.FilterList = new List<string>(param.values != null ? param.values : param.GetString.Split(';')); break;
							case "targetManaPool": generation.TargetManaPool = param.GetString; break;
						}
					}
				}
				if (!groupDictionary.ContainsKey(group.name)) groupDictionary[group.name] = new List<ResourceGenerationObject>();
				groupDictionary[group.name].Add(generation);
			}
		}

		public void ApplyDefault(int entityIndex = -1)
		{
			TargetEntityIndex = -1;
		}

		public void AddDirtyFlag(ResourceDirtyFlag flag)
		{
			if (DirtyFlags == null) DirtyFlags = new List<ResourceDirtyFlag>();
			DirtyFlags.Add(flag);
		}
	}
}
