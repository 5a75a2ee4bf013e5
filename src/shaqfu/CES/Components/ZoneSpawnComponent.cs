/*
 * Turns each parameter group into a PatternObject stored under the group's name, then ApplyDefault
 * sets the run state back to its start. SetupParamGroups fills PatternObjects from the data, and
 * ApplyDefault clears PatternIndex, ObjectIndex and the signal entity and refills Timer.
 */
using System.Collections.Generic;
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.CES.Model;

namespace com.lordazo.shaqfu.CES.Components
{
	/// <summary>
	/// Hazards a zone spawns on an xCount by zCount grid over [xMin, xMax] x [zMin, zMax], pattern
	/// after pattern as listed in patterns. Every parameter group is a pattern named by the group:
	/// type, entityNames, count, period and values ("x:z" cells).
	/// </summary>
	public struct ZoneSpawnComponent : IDefaultValueComponent, IParamGroupComponent
	{
		public string[] patterns;
		public string entityName;
		public string signalEntityName;
		public bool oneCycle;
		public float signalTime;
		public float timeBetweenPatterns;
		public float xMin;
		public float xMax;
		public float zMin;
		public float zMax;
		public int xCount;
		public int zCount;

		public int signalEntityIndex;

		public int PatternIndex { get; set; }
		public int ObjectIndex { get; set; }
		public float Timer { get; set; }
		public Dictionary<string, PatternObject> PatternObjects;

		public void SetupParamGroups(ParametersGroupSL[] paramGroups)
		{
			// An existing dictionary is kept, and a group name seen again replaces the earlier
			// pattern.
			if (PatternObjects == null) PatternObjects = new Dictionary<string, PatternObject>();
			foreach (ParametersGroupSL group in paramGroups)
			{
				PatternObject pattern = new PatternObject();
				if (group.parameters != null)
				{
					foreach (ParameterValueSL param in group.parameters)
					{
						switch (param.name)
						{
							case "type": pattern.Type = param.GetString; break;
							// A values array wins over the single string, which is split on ';'.
							case "entityNames": pattern.EntityNames = param.values != null ? param.values : param.GetString.Split(';'); break;
							case "count": pattern.Count = param.GetInt; break;
							case "period": pattern.Period = param.GetFloat; break;
							case "values":
								string[] cells = param.values != null ? param.values : param.GetString.Split(';');
								foreach (string cell in cells)
								{
									// A cell such as "2:3" adds the pair (2, 3), with x as key and
									// z as value.
									string[] xz = cell.Split(':');
									pattern.Values.Add(new KeyValuePair<int, int>(int.Parse(xz[0]), int.Parse(xz[1])));
								}
								break;
						}
					}
				}
				PatternObjects[group.name] = pattern;
			}
		}

		public void ApplyDefault(int entityIndex = -1)
		{
			if (PatternObjects == null) PatternObjects = new Dictionary<string, PatternObject>();
			PatternIndex = 0;
			ObjectIndex = 0;
			// The first pattern waits the full gap, just as later ones do.
			Timer = timeBetweenPatterns;
			// -1 means no signal entity is held yet.
			signalEntityIndex = -1;
		}
	}
}
