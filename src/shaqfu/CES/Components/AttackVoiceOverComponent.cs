using System.Collections.Generic;
using com.lordazo.DRAROLOR.CES.Model;
using com.lordazo.DRAROLOR.CES.Components;

namespace com.lordazo.shaqfu.CES.Components
{
	/// <summary>
	/// Voice-over played on the player's attacks while the zone is active. Every parameter group
	/// is named by an attack and gives atStart and atHit (dialogue names) and delay.
	/// </summary>
	public struct AttackVoiceOverComponent : IParamGroupComponent
	{
		public Dictionary<string, AttackVOObject> attacksVOObjects;

		public void SetupParamGroups(ParametersGroupSL[] paramGroups)
		{
			attacksVOObjects = new Dictionary<string, AttackVOObject>();
			foreach (ParametersGroupSL group in paramGroups)
			{
				AttackVOObject voObject = new AttackVOObject
				{
					DialogueNamesAtStart = new Queue<string>(),
					DialogueNamesAtHit = new Queue<string>()
				};
				if (group.parameters != null)
				{
					foreach (ParameterValueSL param in group.parameters)
					{
						switch (param.name)
						{
							case "atStart":
								foreach (string name in param.values != null ? param.values : param.GetString.Split(';')) voObject.DialogueNamesAtStart.Enqueue(name);
								break;
							case "atHit":
								foreach (string name in param.values != null ? param.values : param.GetString.Split(';')) voObject.DialogueNamesAtHit.Enqueue(name);
								break;
							case "delay": voObject.Delay = param.GetFloat; break;
						}
					}
				}
				attacksVOObjects[group.name] = voObject;
			}
		}
	}
}
