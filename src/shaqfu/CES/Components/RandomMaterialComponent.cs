/*
 * Builds one RandomMaterialObject for each parameter group, keyed by the group's name. Each starts
 * from the class defaults (a 1 by 1 atlas, full colour ranges) and only the parameters present
 * overwrite them. ApplyDefault only makes sure the dictionary exists.
 */
using System;
using System.Collections.Generic;
using com.lordazo.DRAROLOR.CES.Model;
using com.lordazo.DRAROLOR.CES.Components;

namespace com.lordazo.shaqfu.CES.Components
{
	/// <summary>
	/// Random materials of an entity. Every parameter group is one RandomMaterialObject named by
	/// the group: socket, type (OFFSET or COLOR), propertyNames, countX, countY and the colour
	/// ranges redMin .. alphaMax.
	/// </summary>
	public struct RandomMaterialComponent : IDefaultValueComponent, IParamGroupComponent
	{
		public Dictionary<string, RandomMaterialObject> materials;

		public void ApplyDefault(int entityIndex = -1)
		{
			if (materials == null) materials = new Dictionary<string, RandomMaterialObject>();
		}

		public void SetupParamGroups(ParametersGroupSL[] paramGroups)
		{
			if (materials == null) materials = new Dictionary<string, RandomMaterialObject>();
			foreach (ParametersGroupSL group in paramGroups)
			{
				RandomMaterialObject material = new RandomMaterialObject();
				if (group.parameters != null)
				{
					foreach (ParameterValueSL param in group.parameters)
					{
						// Unknown parameter names match no case and are ignored.
						switch (param.name)
						{
							case "socket": material.Socket = param.GetString; break;
							// Enum.Parse is case-sensitive here and throws on a name that is not a
							// RANDOM_MATERIAL_TYPE member.
							case "type": material.RandomType = (RANDOM_MATERIAL_TYPE) Enum.Parse(typeof(RANDOM_MATERIAL_TYPE), param.GetString); break;
							// A list parameter's values are used as given; otherwise the string is
							// split on ';', so "a;b" adds two names. A repeated propertyNames
							// parameter appends.
							case "propertyNames": material.PropertyNames.AddRange(param.values != null ? param.values : param.GetString.Split(';')); break;
							case "countX": material.CountX = param.GetInt; break;
							case "countY": material.CountY = param.GetInt; break;
							case "redMin": material.RedMin = param.GetInt; break;
							case "redMax": material.RedMax = param.GetInt; break;
							case "greenMin": material.GreenMin = param.GetInt; break;
							case "greenMax": material.GreenMax = param.GetInt; break;
							case "blueMin": material.BlueMin = param.GetInt; break;
							case "blueMax": material.BlueMax = param.GetInt; break;
							case "alphaMin": material.AlphaMin = param.GetInt; break;
							case "alphaMax": material.AlphaMax = param.GetInt; break;
						}
					}
				}
				// A later group with the same name replaces the earlier entry.
				materials[group.name] = material;
			}
		}
	}
}
