using System.Collections.Generic;
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.CES.Model;

namespace com.lordazo.shaqfu.CES.Components
{
	/// <summary>
	/// Attacks an actor blocks: from the front only those in front get through, from behind only
	/// those in back (no filter when the list is empty). Every parameter group is named by an
	/// attack it cancels (removeAttacks) and gives modName, targetModGroup and selfModGroup.
	/// </summary>
	public struct AttackFilterComponent : IDefaultValueComponent, IParamGroupComponent
	{
		public string[] front;
		public string[] back;

		public Dictionary<string, RemoveAttackObject> removeAttacks;

		public bool IsCreated { get; set; }

		public void SetupParamGroups(ParametersGroupSL[] paramGroups)
		{
			removeAttacks = new Dictionary<string, RemoveAttackObject>();
			foreach (ParametersGroupSL group in paramGroups)
			{
				RemoveAttackObject removeAttack = new RemoveAttackObject();
				if (group.parameters != null)
				{
					foreach (ParameterValueSL param in group.parameters)
					{
						switch (param.name)
						{
							case "modName": removeAttack.ModName = param.GetString; break;
							case "targetModGroup": removeAttack.TargetModGroup = param.GetString; break;
							case "selfModGroup": removeAttack.SelfModGroup = param.GetString; break;
						}
					}
				}
				removeAttacks[group.name] = removeAttack;
			}
		}

		public void ApplyDefault(int entityIndex = -1)
		{
			IsCreated = true;
		}

		public bool HasFrontFilter()
		{
			return front != null && front.Length > 0;
		}

		public bool HasBackFilter()
		{
			return back != null && back.Length > 0;
		}
	}
}
