/*
 * Picks an automatic context order for each active entity on every pass. ProcessEntity first
 * resets the entity's AutoContextActionComponent, then GetNewOrder scans the entities hit by its
 * raycast. It takes the first living hit whose AutoContext modifier is active and whose rotation
 * rule fits. That modifier's config value becomes NewOrder and the hit entity becomes TargetIndex.
 * Because the reset always comes first, an entity with no match ends the pass with a cleared
 * order.
 */
using System;
using com.lordazo.DRAROLOR.CES;
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.CES.Systems;
using com.lordazo.DRAROLOR.Utils.Collections;
using com.lordazo.shaqfu.CES.Components;
using com.lordazo.shaqfu.CES.Components.Mods;
using UnityEngine;

namespace com.lordazo.shaqfu.CES.Systems
{
	public class AutoContextActionSystem : EntitySystem
	{
		private EventedList<RaycastComponent> raycastComponents;
		private EventedList<AutoContextActionComponent> autoContextActionComponents;
		private EventedList<ModComponent> modComponents;
        private EventedList<GameObjectComponent> goComponents;
        private EventedList<HealthComponent> healthComponents;
        private EventedList<ShaqCharacterControllerComponent> characterControllerComponents;

		public AutoContextActionSystem() : base(typeof(RaycastComponent), typeof(AutoContextActionComponent))
		{

		}
		
		/// <summary>
		/// Lets a caller choose the required component types instead of the default raycast and
		/// auto-context pair.
		/// </summary>
		public AutoContextActionSystem(params Type[] types) : base(types) { }
		
		protected override void Begin()
		{
			base.Begin();
			raycastComponents = entityWorld.ComponentsManager.GetComponentsMapByType<RaycastComponent>();
			autoContextActionComponents = entityWorld.ComponentsManager.GetComponentsMapByType<AutoContextActionComponent>();
			modComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ModComponent>();
		    goComponents = entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
            healthComponents = entityWorld.ComponentsManager.GetComponentsMapByType<HealthComponent>();
            characterControllerComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ShaqCharacterControllerComponent>();
		}

        

        public override void ProcessEntity(int entityIndex)
		{
            if(!entityWorld.IsEntityActive(entityIndex)) return;
			ClearOrder(entityIndex);
			GetNewOrder(entityIndex);
		}

		public void GetNewOrder(int entityIndex)
		{
		    // No order is chosen while the entity is not grounded, while its raycast list is null
		    // or empty, or while its animator's Armed integer is non-zero.
		    if (!characterControllerComponents[entityIndex].IsGrounded) return;
			if(raycastComponents[entityIndex].Entities == null 
				|| raycastComponents[entityIndex].Entities.Total <= 0) return;
            if (goComponents[entityIndex].animator.GetInteger("Armed") != 0) return;
			for (int i = 0; i < raycastComponents[entityIndex].Entities.Total; i++)
			{
				var e = raycastComponents[entityIndex].Entities.InnerList[i];
			    // Raycast hits are entity indices, used directly to look up the target's health,
			    // mods and controller.
			    if (healthComponents[e].IsDead) continue;
				var index = modComponents[e].IsActiveAndGetIndex("AutoContext");
				if(index < 0) continue;
				var modifier = modComponents[e].CurrentModifiers.InnerList[index].mod;
				var acceptRotation = modifier.GetAcceptRotation();
			    // Rotation rule: null, empty or "all" accepts any facing. "same" needs both
			    // LookAtRight flags equal and "other" needs them different. Any other string is
			    // not checked and is accepted.
			    if (!string.IsNullOrEmpty(acceptRotation) && acceptRotation != "all")
			    {
			        if (acceptRotation == "same")
			        {
			            if(characterControllerComponents[entityIndex].LookAtRight != characterControllerComponents[e].LookAtRight) continue;
			        }
                    else if(acceptRotation == "other")
                        if (characterControllerComponents[entityIndex].LookAtRight == characterControllerComponents[e].LookAtRight) continue;
			    }
				var autoContextComponent = autoContextActionComponents[entityIndex];
				autoContextComponent.NewOrder = modifier.GetConfigValue();
				autoContextComponent.TargetIndex = e;
				autoContextActionComponents.SetElement(entityIndex, autoContextComponent);
				// Only the first match in raycast order is used.
				break;
			}
		}

		private void ClearOrder(int entityIndex)
		{
			var autoContextComponent = autoContextActionComponents[entityIndex];
			autoContextComponent.Reset();
			autoContextActionComponents.SetElement(entityIndex, autoContextComponent);
		}
	}
}
