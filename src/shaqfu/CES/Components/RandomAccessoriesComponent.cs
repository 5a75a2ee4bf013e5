using System.Collections.Generic;
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.CES.Model;

namespace com.lordazo.shaqfu.CES.Components
{
	/// <summary>
	/// Accessories shown at random: every parameter group is one set of alternatives of which one
	/// is shown. In a group each "socket" parameter starts an alternative (the child object
	/// shown), and "spawnEvent" / "deathEvent" give that alternative a spawn event raised when it
	/// is shown and a spawn event raised on death. AddDeathEvents collects the death events of the
	/// alternatives shown.
	/// </summary>
	public struct RandomAccessoriesComponent : IDefaultValueComponent, IParamGroupComponent
	{
		public List<AccessoriesObject[]> AccessoriesObjects;
		public List<string> AddDeathEvents;

		public bool IsDirty { get; set; }

		public void SetupParamGroups(ParametersGroupSL[] paramGroups)
		{
			AccessoriesObjects = new List<AccessoriesObject[]>();
			foreach (ParametersGroupSL group in paramGroups)
			{
				List<AccessoriesObject> alternatives = new List<AccessoriesObject>();
				if (group.parameters != null)
				{
					foreach (ParameterValueSL param in group.parameters)
					{
						if (param.name == "socket")
						{
							alternatives.Add(new AccessoriesObject { SocketName = param.GetString });
						}
						else if (alternatives.Count > 0)
						{
							if (param.name == "spawnEvent") alternatives[alternatives.Count - 1].SpawnEven = param.GetString;
							else if (param.name == "deathEvent") alternatives[alternatives.Count - 1].AddDeathEvent = param.GetString;
						}
					}
				}
				AccessoriesObjects.Add(alternatives.ToArray());
			}
		}

		/// <summary>
		/// Asks for a new pick and forgets the death events of the old one.
		/// </summary>
		public void ApplyDefault(int entityIndex = -1)
		{
			if (AddDeathEvents == null) AddDeathEvents = new List<string>();
			else AddDeathEvents.Clear();
			IsDirty = true;
		}
	}
}
