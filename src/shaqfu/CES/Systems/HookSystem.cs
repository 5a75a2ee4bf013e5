/*
 * Animates a hook attack by moving a float parameter on its actor's animator between minFloatValue
 * and maxFloatValue. Each frame the value advances by Velocity. Reaching the maximum, or hitting
 * something while extending, flips Velocity to -speed, with an optional reverseDelay pause and a
 * clear of attack drag. Dropping below the minimum clamps the value and applies selfModsGroup to
 * the actor. The actor comes from the entity's AttackComponent.ActorId, and the current value is
 * sent to its animator under mecanimFloatName.
 */
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.CES.Systems;
using com.lordazo.DRAROLOR.Utils.Collections;
using com.lordazo.shaqfu.CES.Components;
using com.lordazo.shaqfu.CES.Components.Mods;
using UnityEngine;

namespace com.lordazo.shaqfu.CES.Systems {
	public class HookSystem : EntitySystem {
		private EventedList<GameObjectComponent> goComponents;
		private EventedList<HookComponent> hookComponents;
        private EventedList<AttackComponent> attackComponents;
        private EventedList<AttackCollisionComponent> attackCollisionComponents;
        private EventedList<AttackDragComponent> attackDragComponents;
        private EventedList<ModComponent> modComponents;

        //======================================================================================================
        public HookSystem()
			: base(typeof(HookComponent)) {
		}
		//======================================================================================================
		protected override void Begin() {
			base.Begin();
			goComponents = entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
			hookComponents = entityWorld.ComponentsManager.GetComponentsMapByType<HookComponent>();
            attackComponents = entityWorld.ComponentsManager.GetComponentsMapByType<AttackComponent>();
			attackCollisionComponents = entityWorld.ComponentsManager.GetComponentsMapByType<AttackCollisionComponent>();
			attackDragComponents = entityWorld.ComponentsManager.GetComponentsMapByType<AttackDragComponent>();
            modComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ModComponent>();
		}

        //======================================================================================================
		public override void ProcessEntities(int entitiesCount) {
			if(null == CachedEntities) return;
			for(int i = 0; i < CachedEntities.Count; i++) {
				int i1 = CachedEntities[i];

				// This loop uses IsEntityActiveStrict rather than IsEntityActive.
				if(false == entityWorld.IsEntityActiveStrict(i1))
					continue;

				ProcessEntity(i1);
			}
		}

		//======================================================================================================
		public override void ProcessEntity(int entityIndex) {
			// The hook entity is the attack; the animator and the self mods belong to the actor
			// that owns it.
			int actorId = attackComponents[entityIndex].ActorId;
			HookComponent hookComponent = hookComponents[entityIndex];
            // A pending pause counts down first, and the second test returns while any pause
            // remains. The animator is not updated during the pause.
            if(hookComponent.WaitDelay > 0) {
                hookComponent.WaitDelay -= Time.deltaTime;
                hookComponents.SetElement(entityIndex, hookComponent);
            }
            if(hookComponent.WaitDelay > 0)
                return;

            // A positive Velocity extends the hook and a negative one retracts it. Example:
            // Velocity 2 with deltaTime 0.02 adds 0.04.
            hookComponent.CurrentFloatValue += hookComponent.Velocity * Time.deltaTime;

            // At the maximum, the value is clamped and the hook reverses. The pause here applies
            // only when reverseDelayOnlyCollision is false.
            if(hookComponent.CurrentFloatValue >= hookComponent.maxFloatValue) {
                hookComponent.Velocity = -hookComponent.speed;
                hookComponent.CurrentFloatValue = hookComponent.maxFloatValue;
                if(!hookComponent.reverseDelayOnlyCollision && hookComponent.reverseDelay > 0) {
                    hookComponent.WaitDelay = hookComponent.reverseDelay;
                }
                // When stopDragOnReverse is set, reversing marks the attack drag for clearing.
                if(hookComponent.stopDragOnReverse) {
		        	AttackDragComponent attackDragComponent = attackDragComponents[entityIndex];
		        	attackDragComponent.DirtyClear = true;
		        	attackDragComponents.SetElement(entityIndex, attackDragComponent);
		        }
            }
            else {

                // A collision reverses the hook only while it is extending (Velocity > 0); while
                // it retracts, a collision can only re-arm the pause.
                if(!hookComponent.ignoreCollision) {
                    if(attackCollisionComponents[entityIndex].IsDirty && hookComponent.Velocity > 0) {
                        hookComponent.Velocity = -hookComponent.speed;
                        // A reversal caused by a collision always uses reverseDelay, whatever
                        // reverseDelayOnlyCollision says.
                        if(hookComponent.reverseDelay> 0) {
                            hookComponent.WaitDelay = hookComponent.reverseDelay;
                        }
                        if(hookComponent.stopDragOnReverse) {
				        	AttackDragComponent attackDragComponent = attackDragComponents[entityIndex];
				        	attackDragComponent.DirtyClear = true;
				        	attackDragComponents.SetElement(entityIndex, attackDragComponent);
				        }
                        
                    } else if(hookComponent.CurrentFloatValue < hookComponent.minFloatValue) {
                            // Below the minimum, the value is clamped and the actor's
                            // selfModsGroup is applied, with the hook entity as the source.
                            hookComponent.CurrentFloatValue = hookComponent.minFloatValue;
                            ModHelper.ApplyModGroup(entityWorld, actorId, hookComponent.selfModsGroup, entityIndex);
                        }
                        else if(attackCollisionComponents[entityIndex].IsDirty && hookComponent.reverseDelay > 0) {
                            hookComponent.WaitDelay = hookComponent.reverseDelay;
                        }
                    
                } else if(hookComponent.CurrentFloatValue < hookComponent.minFloatValue) {
                        hookComponent.CurrentFloatValue = hookComponent.minFloatValue;
                        ModHelper.ApplyModGroup(entityWorld, actorId, hookComponent.selfModsGroup, entityIndex);
                    }
                    else if(attackCollisionComponents[entityIndex].IsDirty && hookComponent.reverseDelay > 0) {
                        hookComponent.WaitDelay = hookComponent.reverseDelay;
                    }

				

            }
			
			// The component is stored before the animator is updated, so both see the same
			// CurrentFloatValue.
			hookComponents.SetElement(entityIndex, hookComponent);

			var animator = goComponents[actorId].animator;
			animator.SetFloat(hookComponent.mecanimFloatName, hookComponent.CurrentFloatValue);
		}
		//======================================================================================================
		public override void DeactivateEntity(int entityIndex) {
			// Deactivation resets the hook and pushes the reset value to the actor's animator, but
			// only when actorId is above zero.
			HookComponent hookComponent = hookComponents[entityIndex];
			hookComponent.Reset();
			hookComponents.SetElement(entityIndex, hookComponent);
			int actorId = attackComponents[entityIndex].ActorId;
			if(actorId > 0) {
				var animator = goComponents[actorId].animator;
				animator.SetFloat(hookComponent.mecanimFloatName, hookComponent.CurrentFloatValue);
			}
		}
	}
}
