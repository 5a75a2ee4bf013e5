/*
 * Handles attack entities that carry an AttackBackComponent. Once such an attack has at least one
 * target and its owning actor has an active "AttackBack" modifier, the second ';'-separated field
 * of that modifier's config becomes the actor's BattleComponent.InputAttackOrder. The actor's
 * active "Attack" and "AttackBack" modifiers are then removed, so the order is set once per
 * AttackBack modifier.
 */
using System;

using UnityEngine;

using com.lordazo.DRAROLOR.CES;
using com.lordazo.DRAROLOR.CES.Systems;
using com.lordazo.DRAROLOR.CES.Components;

using com.lordazo.DRAROLOR.Utils;
using com.lordazo.DRAROLOR.Utils.Collections;

using com.lordazo.shaqfu.Managers;

using com.lordazo.shaqfu.CES.Components;
using com.lordazo.shaqfu.CES.Components.Mods;


namespace com.lordazo.shaqfu.CES.Systems
{
	public class AttackBackSystem : EntitySystem
	{
		private EventedList<GameObjectComponent> goComponents;
		private EventedList<BattleComponent> battleComponents;
		private EventedList<AttackComponent> attackComponents;
		private EventedList<ModComponent> modComponents;


		public AttackBackSystem () : base(typeof(AttackBackComponent)){}

        public AttackBackSystem(params Type[] types) : base(types){}

		protected override void Begin ()
		{
			base.Begin();
			goComponents = entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
			battleComponents = entityWorld.ComponentsManager.GetComponentsMapByType<BattleComponent>();
			attackComponents = entityWorld.ComponentsManager.GetComponentsMapByType<AttackComponent>();
			modComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ModComponent>();
		}

		public override void ProcessEntities(int entitiesCount){
			for (int i = 0; i < cachedTotal; i++)
			{
				if (!entityWorld.IsEntityActive(cachedIndexes[i]))
					continue;
					
				ProcessEntity(cachedIndexes[i]);
			}
		}
		
		
		public override void ProcessEntity(int entityIndex){
			if(attackComponents[entityIndex].targets.Total <= 0) return;
			
			// Modifiers and battle state are read at the owning actor's index, not at the attack
			// entity's.
			int actorId = attackComponents[entityIndex].ActorId;
			int modIndex = modComponents[actorId].IsActiveAndGetIndex("AttackBack");

			if(modIndex<0) return;
			
			BattleComponent battleComponent = battleComponents[actorId];
			string[] split = modComponents[actorId].CurrentModifiers.InnerList[modIndex].mod.GetConfigValue().Split(new Char[]{';'});
			
			// Example: config "a;b" sets InputAttackOrder to "b". With fewer than two fields
			// nothing changes and the modifier stays active, so the check repeats next frame.
			if(split.Length < 2) return;
			
			battleComponent.InputAttackOrder = split[1];
			battleComponents.SetElement(actorId, battleComponent);
			
			// quick hack here... depends on mod being applied when collision is staying instead of entering...
			int atkIndex = modComponents[actorId].IsActiveAndGetIndex("Attack");
			int atkBackIndex = modComponents[actorId].IsActiveAndGetIndex("AttackBack");
			// Removal goes by name, so the two indices serve only as presence flags and need not
			// stay valid after the first removal.
			if(atkIndex >= 0) {
				ModComponent modComponent = modComponents[actorId];
				modComponent.RemoveModifier("Attack", true);
                modComponents.SetElement(actorId, modComponent);
			}
			
			if(atkBackIndex >= 0) {
				ModComponent modComponent = modComponents[actorId];
				modComponent.RemoveModifier("AttackBack", true);
                modComponents.SetElement(actorId, modComponent);
			}
			
		}
	}
}
