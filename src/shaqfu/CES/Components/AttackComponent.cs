using System.Collections.Generic;
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.shaqfu.Utils.Collections;

namespace com.lordazo.shaqfu.CES.Components
{
	/// <summary>
	/// An attack entity of an actor. Lower-case fields come from data; the properties are the
	/// state of the attack that is running. targets holds the hitbox entities the collision found
	/// this frame, affectedTargets the actors already hit by this attack.
	/// </summary>
	public struct AttackComponent : IDefaultValueComponent
	{
		public string attackType;
		public string animationEndTrigger;
		public string onHitTargetGroup;
		public string lookupName;
		public string killStatsAPI;
		public string statsAPI;
		public string stopAttacks;
		public string alert;
		public string jointOffset;
		public string jointSocket;
		public string colliderPosition;
		public string replaceOrder;
		public string replaceOrderFinal;

		public float damage;
		public float damageMin;
		public float radiusMin;
		public float radiusMax;
		public float backstab;
		public float energyGeneration;
		public float energyCost;
		public float holdEnemyTime;
		public float colliderRadius;
		public float colliderWidth;
		public float colliderHeight;
		public float colliderLength;

		public int fastAttackPointsGeneration;
		public int holdKickCount;
		public int armedSet;
		public int weaponAttackCount;

		public bool passIgnoreDamage;
		public bool passKnockdown;
		public bool ignoreStunAvoid;
		public bool autoStart;
		public bool dropWeapon;
		public bool disableDodge;
		public bool isArmed;
		public bool dontDrop;

		public string[] ignoreMods;
		public string[] armedSeriesOrders;

		// Kept one above the actor index, so a slot that holds no attack reads -1 (no actor).
		private int actorIdStored;

		public int ActorId
		{
			get { return actorIdStored - 1; }
			set { actorIdStored = value + 1; }
		}

		public int TargetIndex { get; set; }
		public string AttackName { get; set; }
		public float Timer { get; set; }

		public ReuseList<int> targets;
		public List<int> affectedTargets;

		public bool IsCreated { get; set; }
		public bool IsDirty { get; set; }
		public bool IsDisabled { get; set; }
		public bool WasEndTriggerSet { get; set; }
		public bool WasEnergyGenerated { get; set; }
		public bool WasFastPointsGenerated { get; set; }
		public bool WasHitEvent { get; set; }

		public void ApplyDefault(int entityIndex = -1)
		{
			if (targets == null)
			{
				targets = new ReuseList<int>(8, 8);
			}
			if (affectedTargets == null)
			{
				affectedTargets = new List<int>();
			}
			TargetIndex = -1;
			// An attack that no actor spawns or carries (a hazard a zone drops) acts for itself;
			// an actor's attacks are given their actor when it binds or spawns them.
			ActorId = entityIndex;
			IsCreated = true;
		}

		/// <summary>
		/// Starts the attack afresh: no targets, no actor hit yet, and the once-per-attack flags
		/// cleared.
		/// </summary>
		public void ClearTargets()
		{
			if (targets != null)
			{
				targets.ClearIndexes();
			}
			ClearAffectedTargets();
			IsDirty = false;
			WasEndTriggerSet = false;
			WasEnergyGenerated = false;
			WasFastPointsGenerated = false;
			WasHitEvent = false;
		}

		/// <summary>
		/// Lets the attack hit the same actors again.
		/// </summary>
		public void ClearAffectedTargets()
		{
			if (affectedTargets != null)
			{
				affectedTargets.Clear();
			}
		}
	}
}
