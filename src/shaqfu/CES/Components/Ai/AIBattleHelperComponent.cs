using System.Collections.Generic;
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.CES.Model;

namespace com.lordazo.shaqfu.CES.Components.Ai
{
	/// <summary>
	/// How an AI actor fights and moves between attacks. Parameter groups: each "attackOrder" group
	/// is one attack of attackOrderList, and each "checkOrder", "specialOrder" or "spawnOrder"
	/// group one action of actionsGroup under that name (parameters named after the
	/// AIAttackOrderObject properties: orderName, initialDelayMin, delayMax, resourceCost, ...);
	/// the "healthOrder" group maps a health percentage to the order given once health falls
	/// below it. Timers at negative infinity are not started yet (UpdateTimers rolls them); CameraBoundOffset 0 is not rolled yet.
	/// </summary>
	public struct AIBattleHelperComponent : IDefaultValueComponent, IParamGroupComponent
	{
		public const string GROUP_ATTACK_ORDER = "attackOrder";
		public const string GROUP_HEALTH_ORDER = "healthOrder";

		public float idleMoveDelayMin;
		public float idleMoveDelayMax;
		public float idleMoveDistanceMin;
		public float idleMoveDistanceMax;
		public float slotMoveDelayMin;
		public float slotMoveDelayMax;
		public float slotReleaseDistance;
		public float slotReleaseDelay;
		public float escapeAfterKickTime;
		public float escapeAfterKickDistance;
		public float cameraBoundOffsetMin;
		public float cameraBoundOffsetMax;
		public bool nonDeactivate;

		public AIAttackOrderObject[] attackOrderList;
		public Dictionary<string, AIAttackOrderObject[]> actionsGroup;
		public SortedDictionary<float, string> healthOrderGroup;

		public bool IsCreated { get; set; }
		public float[] AttackTimers { get; set; }
		public int NextHealthOrderIndex { get; set; }
		public float IdleMoveTimer { get; set; }
		public float IdleMoveAngle { get; set; }
		public float IdleMoveDistance { get; set; }
		public float SlotMoveTimer { get; set; }
		public long? SlotMoveName { get; set; }
		public float SlotReleaseTime { get; set; }
		public float CameraBoundOffset { get; set; }

		public void SetupParamGroups(ParametersGroupSL[] paramGroups)
		{
			List<AIAttackOrderObject> attacks = new List<AIAttackOrderObject>();
			Dictionary<string, List<AIAttackOrderObject>> actions = new Dictionary<string, List<AIAttackOrderObject>>();
			healthOrderGroup = new SortedDictionary<float, string>();

			foreach (ParametersGroupSL group in paramGroups)
			{
				if (group.parameters == null) continue;

				if (group.name == GROUP_HEALTH_ORDER)
				{
					foreach (ParameterValueSL param in group.parameters)
					{
						healthOrderGroup[float.Parse(param.name, System.Globalization.CultureInfo.InvariantCulture)] = param.GetString;
					}
					continue;
				}

				AIAttackOrderObject order = ParseOrder(group.parameters);
				if (group.name == GROUP_ATTACK_ORDER)
				{
					attacks.Add(order);
				}
				else
				{
					if (!actions.ContainsKey(group.name)) actions[group.name] = new List<AIAttackOrderObject>();
					actions[group.name].Add(order);
				}
			}

			attackOrderList = attacks.ToArray();
			actionsGroup = new Dictionary<string, AIAttackOrderObject[]>();
			foreach (KeyValuePair<string, List<AIAttackOrderObject>> it in actions)
			{
				actionsGroup[it.Key] = it.Value.ToArray();
			}
		}

		private static AIAttackOrderObject ParseOrder(ParameterValueSL[] parameters)
		{
			AIAttackOrderObject order = new AIAttackOrderObject();
			foreach (ParameterValueSL param in parameters)
			{
				switch (param.name)
				{
					case "orderName": order.OrderName = param.GetString; break;
					case "easyTimeScale": order.EasyTimeScale = param.GetFloat; break;
					case "hardTimeScale": order.HardTimeScale = param.GetFloat; break;
					case "initialDelayMin": order.InitialDelayMin = param.GetFloat; break;
					case "initialDelayMax": order.InitialDelayMax = param.GetFloat; break;
					case "delayMin": order.DelayMin = param.GetFloat; break;
					case "delayMax": order.DelayMax = param.GetFloat; break;
					case "maxLive": order.MaxLive = param.GetInt; break;
					case "playerKnockdownDelay": order.PlayerKnockdownDelay = param.GetFloat; break;
					case "stunDelay": order.StunDelay = param.GetFloat; break;
					case "anyPoint": order.AnyPoint = param.GetBool; break;
					case "releaseSlot": order.ReleaseSlot = param.GetBool; break;
					case "closeAttack": order.CloseAttack = param.GetBool; break;
					case "resourceCost": order.ResourceCost = param.GetString; break;
					case "resourcePool": order.ResourcePool = param.GetString; break;
					case "rangeMin": order.RangeMin = param.GetFloat; break;
					case "rangeMax": order.RangeMax = param.GetFloat; break;
					case "ignoreTimer": order.IgnoreTimer = param.GetBool; break;
					case "denyPlayerMods": order.DenyPlayerMods = param.values != null ? param.values : param.GetString.Split(';'); break;
					case "uniqueOrderGroup": order.UniqueOrderGroup = param.GetString; break;
					case "uniqueOrderDelay": order.UniqueOrderDelay = param.GetFloat; break;
					case "interruptAttack": order.InterruptAttack = param.GetBool; break;
				}
			}
			order.ParseResources();
			return order;
		}

		/// <summary>
		/// Back to the start of a fight: every timer waits to be started, the health orders are
		/// all due again and the camera offset is rolled anew. The slot is left to the caller.
		/// </summary>
		public void ApplyDefault(int entityIndex = -1)
		{
			if (attackOrderList == null) attackOrderList = new AIAttackOrderObject[0];
			if (actionsGroup == null) actionsGroup = new Dictionary<string, AIAttackOrderObject[]>();
			if (healthOrderGroup == null) healthOrderGroup = new SortedDictionary<float, string>();

			float[] timers = new float[attackOrderList.Length];
			for (int i = 0; i < timers.Length; i++)
			{
				timers[i] = float.NegativeInfinity;
			}
			AttackTimers = timers;
			NextHealthOrderIndex = healthOrderGroup.Count - 1;
			IdleMoveTimer = float.NegativeInfinity;
			IdleMoveAngle = 0f;
			IdleMoveDistance = 0f;
			SlotMoveTimer = float.NegativeInfinity;
			SlotReleaseTime = 0f;
			CameraBoundOffset = 0f;
			IsCreated = true;
		}

		public bool HasActionGroup(string groupName)
		{
			return actionsGroup != null && actionsGroup.ContainsKey(groupName) && actionsGroup[groupName].Length > 0;
		}

		/// <summary>
		/// The index in attackOrderList of the order named orderName, or -1.
		/// </summary>
		public int GetAiOrderIndex(string orderName)
		{
			if (attackOrderList == null) return -1;
			for (int i = 0; i < attackOrderList.Length; i++)
			{
				if (attackOrderList[i].OrderName == orderName) return i;
			}
			return -1;
		}
	}
}
