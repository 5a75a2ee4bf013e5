/*
 * Makes an entity drag others along with it. Each tick, every entity in its EntitiesList is moved
 * to the ground position computed under the dragging entity. When DirtyClear is set, or the
 * dragging entity is deactivated, ClearDrag applies the configured finish mods to each dragged
 * entity and then resets the drag component.
 */
using com.lordazo.shaqfu.CES.Components;
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.CES.Systems;
using com.lordazo.DRAROLOR.CES.Core;
using com.lordazo.DRAROLOR.Utils.Collections;
using System;
using com.lordazo.shaqfu.CES.Components.Mods;
using com.lordazo.shaqfu.Utils;

namespace com.lordazo.shaqfu.CES.Systems
{
    public class AttackDragSystem : EntitySystem
    {
        EventedList<GameObjectComponent> goComponents;
        EventedList<ModInventoryComponent> modInventoryComponents;
        EventedList<ModComponent> modComponents;

        EventedList<AttackDragComponent> attackDragComponents;

        public AttackDragSystem() : base(typeof(AttackDragComponent))
        {

        }

        public AttackDragSystem(params Type[] types) : base(types)
        {
            
        }

        protected override void Begin()
        {
            base.Begin();
            goComponents = entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
            modComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ModComponent>();
            attackDragComponents = entityWorld.ComponentsManager.GetComponentsMapByType<AttackDragComponent>();
            modInventoryComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ModInventoryComponent>();
        }

        /// <summary>
        /// Skips entities that are inactive or have no dragged entities, so ProcessEntity and
        /// ClearDrag through this path only see a non-empty list.
        /// </summary>
        public override void ProcessEntities(int entitiesCount)
        {
            if (CachedEntities == null)
            {
                return;
            }

            for (int j = 0; j < CachedEntities.Count; j++)
            {
                var i = CachedEntities[j];
                if (!entityWorld.IsEntityActive(i, false))
                {
                    continue;
                }

                if (attackDragComponents[i].EntitiesList == null || attackDragComponents[i].EntitiesList.Count <= 0)
                {
                    continue;
                }

                ProcessEntity(i);
            }
        }

        public override void ProcessEntity(int entityIndex)
        {
            var refGo = goComponents[entityIndex];
            // The ground position is computed once from the dragger's transform, and every dragged
            // entity is placed on that same point.
            var pos = PhysicsUtils.GetGroundPosition(entityIndex, refGo.transform.position, 20, 10);
            
            foreach (var i in attackDragComponents[entityIndex].EntitiesList)
            {
                goComponents[i].transform.position = pos;
            }

            // Clearing happens after the final move, so dragged entities end at the dragger's last
            // ground position before they are released.
            if(attackDragComponents[entityIndex].DirtyClear)
            {
                ClearDrag(entityIndex);
            }
        }

        /// <summary>
        /// Finish mods are applied only when the list is non-empty, a group name is set, and the
        /// dragger's inventory has that group; Reset runs regardless.
        /// </summary>
        private void ClearDrag(int entityIndex)
        {
            var drag = attackDragComponents[entityIndex];
            //apply modifier
            if (drag.EntitiesList != null && drag.EntitiesList.Count > 0 && !string.IsNullOrEmpty(drag.finishModGroup))
            {
                if (modInventoryComponents[entityIndex].HasGroup(drag.finishModGroup))
                {
                    var list = modInventoryComponents[entityIndex].GetGroup(drag.finishModGroup);

                    for (int i = 0; i < drag.EntitiesList.Count; i++)
                    {
                        var index = drag.EntitiesList[i];
                        var modComponent = modComponents[index];
                        for (int j = 0; j < list.Length; j++)
                        {
                            // Every mod in the group is added to each dragged entity, and each
                            // entity's ModComponent is written back after its inner loop.
                            modComponent.AddModifierAuto(list[j], 0);
                        }

                        modComponents.SetElement(index, modComponent);
                    }
                }
            }

            drag.Reset();
            attackDragComponents.SetElement(entityIndex, drag);
        }
        

        /// <summary>
        /// Deactivation releases dragged entities through the same path, so finish mods still apply
        /// if any entities remain in the list.
        /// </summary>
        public override void DeactivateEntity(int entityIndex)
        {
            ClearDrag(entityIndex);
        }


    }
}
