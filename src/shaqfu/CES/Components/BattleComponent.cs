using System;
using System.Collections.Generic;
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.CES.Model;
using com.lordazo.shaqfu.CES.Components.Mods;

namespace com.lordazo.shaqfu.CES.Components
{
	/// <summary>
	/// The attacks of an actor and the state of its combo.
	/// Parameter groups: "attack" and "hitbox" (one per item: item, socket, count) become
	/// attacksObject and hitboxesObject; "attackOrders" (order = attack name), "attackChain"
	/// (attack = next attack) and "finisherAttackCountdown" (finisher order = seconds) fill the
	/// dictionaries of the same names; "finisher" (order, targetNames, health) lists the
	/// finisher orders that GetFinisherOrder offers.
	/// </summary>
	public struct BattleComponent : IDefaultValueComponent, IParamGroupComponent
	{
		public const string GROUP_ATTACK = "attack";
		public const string GROUP_HITBOX = "hitbox";
		public const string GROUP_ATTACK_ORDERS = "attackOrders";
		public const string GROUP_ATTACK_CHAIN = "attackChain";
		public const string GROUP_FINISHER_COUNTDOWN = "finisherAttackCountdown";
		public const string GROUP_FINISHER = "finisher";

		public string[] series;
		public float hitTiming;
		public bool ignoreHitForCombo;
		public float FatalityCountdown;

		public Dictionary<string, SocketObject> attacksObject;
		public Dictionary<string, SocketObject> hitboxesObject;
		public Dictionary<string, int> attackIndexes;
		public Dictionary<string, int> hitboxIndexes;
		public Dictionary<string, string> attackOrdersDict;
		public Dictionary<string, string> attackChainDict;
		public Dictionary<string, float> finisherAttackCountdownDict;
		public List<FinisherOrderObject> finisherOrders;

		private Dictionary<string, string> overrideOrders;

		public string CurrentAttack { get; set; }
		public int CurrentAttackIndex { get; set; }
		public int CurrentPowerIndex { get; set; }
		public int CurrentSeriesIndex { get; set; }
		public int CurrentArmedSeriesIndex { get; set; }
		public int SeriesCounter { get; set; }
		public int PowerHintIndex { get; set; }
		public string PowerHint { get; set; }
		public int TargetIndex { get; set; }
		public string[] ArmedSeriesOrders { get; set; }
		public string InputAttackOrder { get; set; }
		public string InputButtonName { get; set; }
		public bool WasHit { get; set; }
		public float AttackSeriesTimer { get; set; }

		public void SetupParamGroups(ParametersGroupSL[] paramGroups)
		{
			CreateDictionaries();

			for (int i = 0; i < paramGroups.Length; i++)
			{
				ParametersGroupSL group = paramGroups[i];
				if (group.parameters == null) continue;

				switch (group.name)
				{
					case GROUP_ATTACK:
					case GROUP_HITBOX:
						SocketObject socketObject = new SocketObject { Count = 1 };
						foreach (ParameterValueSL param in group.parameters)
						{
							if (param.name == "item") socketObject.ItemName = param.GetString;
							else if (param.name == "socket") socketObject.SocketName = param.GetString;
							else if (param.name == "count") socketObject.Count = param.GetInt;
						}
						if (group.name == GROUP_ATTACK) attacksObject[socketObject.ItemName] = socketObject;
						else hitboxesObject[socketObject.ItemName] = socketObject;
						break;
					case GROUP_ATTACK_ORDERS:
						foreach (ParameterValueSL param in group.parameters) attackOrdersDict[param.name] = param.GetString;
						break;
					case GROUP_ATTACK_CHAIN:
						foreach (ParameterValueSL param in group.parameters) attackChainDict[param.name] = param.GetString;
						break;
					case GROUP_FINISHER_COUNTDOWN:
						foreach (ParameterValueSL param in group.parameters) finisherAttackCountdownDict[param.name] = param.GetFloat;
						break;
					case GROUP_FINISHER:
						FinisherOrderObject finisher = new FinisherOrderObject { Health = float.MaxValue };
						foreach (ParameterValueSL param in group.parameters)
						{
							if (param.name == "order") finisher.Order = param.GetString;
							else if (param.name == "targetNames") finisher.TargetNames = param.values != null ? param.values : param.GetString.Split(';');
							else if (param.name == "health") finisher.Health = param.GetFloat;
						}
						finisherOrders.Add(finisher);
						break;
				}
			}
		}

		public void ApplyDefault(int entityIndex = -1)
		{
			CreateDictionaries();
			Clear();
		}

		private void CreateDictionaries()
		{
			if (attacksObject == null) attacksObject = new Dictionary<string, SocketObject>();
			if (hitboxesObject == null) hitboxesObject = new Dictionary<string, SocketObject>();
			if (attackIndexes == null) attackIndexes = new Dictionary<string, int>();
			if (hitboxIndexes == null) hitboxIndexes = new Dictionary<string, int>();
			if (attackOrdersDict == null) attackOrdersDict = new Dictionary<string, string>();
			if (attackChainDict == null) attackChainDict = new Dictionary<string, string>();
			if (finisherAttackCountdownDict == null) finisherAttackCountdownDict = new Dictionary<string, float>();
			if (finisherOrders == null) finisherOrders = new List<FinisherOrderObject>();
			if (overrideOrders == null) overrideOrders = new Dictionary<string, string>();
		}

		/// <summary>
		/// Ends the combo state: no attack, no order, no target, no override. The bound attack and
		/// hitbox entities stay.
		/// </summary>
		public void Clear()
		{
			CurrentAttack = null;
			CurrentAttackIndex = -1;
			CurrentPowerIndex = 0;
			CurrentSeriesIndex = 0;
			CurrentArmedSeriesIndex = 0;
			SeriesCounter = 0;
			TargetIndex = -1;
			ArmedSeriesOrders = null;
			InputAttackOrder = null;
			InputButtonName = null;
			WasHit = false;
			AttackSeriesTimer = 0f;
			if (overrideOrders != null) overrideOrders.Clear();
		}

		public void BindAttack(string attackName, int entityIndex)
		{
			attackIndexes[attackName] = entityIndex;
		}

		public void BindHitbox(string hitboxName, int entityIndex)
		{
			hitboxIndexes[hitboxName] = entityIndex;
		}

		/// <summary>
		/// The attack entity bound under attackName, or -1.
		/// </summary>
		public int GetAttackIndex(string attackName)
		{
			int index;
			if (attackName != null && attackIndexes != null && attackIndexes.TryGetValue(attackName, out index))
			{
				return index;
			}
			return -1;
		}

		public bool InAttackState()
		{
			return !String.IsNullOrEmpty(CurrentAttack);
		}

		/// <summary>
		/// The attack an override (ReplaceInput) maps the order to, or null.
		/// </summary>
		public string GetOverrideOrder(string order)
		{
			string attackName;
			if (order != null && overrideOrders != null && overrideOrders.TryGetValue(order, out attackName))
			{
				return attackName;
			}
			return null;
		}

		public void AddOverrideOrdersFromDict(Dictionary<string, string> dict)
		{
			if (overrideOrders == null) overrideOrders = new Dictionary<string, string>();
			foreach (KeyValuePair<string, string> it in dict)
			{
				overrideOrders[it.Key] = it.Value;
			}
		}

		public void RemoveOverrideOrdersFromDict(Dictionary<string, string> dict)
		{
			if (overrideOrders == null) return;
			foreach (KeyValuePair<string, string> it in dict)
			{
				overrideOrders.Remove(it.Key);
			}
		}

		/// <summary>
		/// The order of the weapon set in hand, taken in turn from ArmedSeriesOrders; "attack"
		/// when the weapon has none.
		/// </summary>
		public string GetArmedOrder()
		{
			if (ArmedSeriesOrders == null || ArmedSeriesOrders.Length <= 0) return "attack";
			return ArmedSeriesOrders[CurrentArmedSeriesIndex % ArmedSeriesOrders.Length];
		}

		/// <summary>
		/// The first finisher order that fits the target (by name, when the finisher lists names)
		/// at its health and whose countdown mod is not running on the actor; null when none.
		/// </summary>
		public string GetFinisherOrder(string targetName, float targetHealth, ModComponent own)
		{
			if (finisherOrders == null) return null;
			for (int i = 0; i < finisherOrders.Count; i++)
			{
				FinisherOrderObject finisher = finisherOrders[i];
				if (String.IsNullOrEmpty(finisher.Order)) continue;
				if (finisher.TargetNames != null && finisher.TargetNames.Length > 0 && Array.IndexOf(finisher.TargetNames, targetName) < 0) continue;
				if (targetHealth > finisher.Health) continue;
				if (own.isCreated && own.IsActive(finisher.Order)) continue;
				return finisher.Order;
			}
			return null;
		}
	}
}
