using System.Collections.Generic;
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.CES.Model;

namespace com.lordazo.shaqfu.CES.Components
{
	/// <summary>
	/// Random values that pick an entity's look (for example the atlas cell of a texture). Every
	/// parameter group is one value named by the group, with min and max. IsDirty marks values
	/// that are not yet applied.
	/// </summary>
	public struct RandomParameterComponent : IDefaultValueComponent, IParamGroupComponent
	{
		public Dictionary<string, RandomParameterObject> parameters;

		public bool IsDirty { get; set; }

		public void SetupParamGroups(ParametersGroupSL[] paramGroups)
		{
			if (parameters == null) parameters = new Dictionary<string, RandomParameterObject>();
			foreach (ParametersGroupSL group in paramGroups)
			{
				RandomParameterObject parameter = new RandomParameterObject();
				if (group.parameters != null)
				{
					foreach (ParameterValueSL param in group.parameters)
					{
						if (param.name == "min") parameter.Min = param.GetInt;
						else if (param.name == "max") parameter.Max = param.GetInt;
					}
				}
				parameters[group.name] = parameter;
			}
		}

		public void ApplyDefault(int entityIndex = -1)
		{
			Randomize();
		}

		/// <summary>
		/// Rolls every value again.
		/// </summary>
		public void Randomize()
		{
			if (parameters == null) return;
			foreach (RandomParameterObject parameter in parameters.Values)
			{
				parameter.Value = UnityEngine.Random.Range(parameter.Min, parameter.Max + 1);
			}
			IsDirty = true;
		}

		/// <summary>
		/// Takes the values of other for the names both have, so a spawn looks like its spawner.
		/// </summary>
		public void Set(RandomParameterComponent other)
		{
			if (parameters == null || other.parameters == null) return;
			foreach (KeyValuePair<string, RandomParameterObject> it in other.parameters)
			{
				RandomParameterObject parameter;
				if (parameters.TryGetValue(it.Key, out parameter))
				{
					parameter.Value = it.Value.Value;
					IsDirty = true;
				}
			}
		}
	}
}
