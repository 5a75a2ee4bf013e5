/*
 * Breaks parent-child links when an entity is deactivated. The deactivated entity loses its
 * parent, each child in its list loses its parent, and the child list is then emptied.
 */
namespace com.lordazo.shaqfu.CES.Systems
{
    using com.lordazo.DRAROLOR.CES.Components;
    using com.lordazo.DRAROLOR.CES.Systems;
    using com.lordazo.DRAROLOR.Utils.Collections;
    using com.lordazo.shaqfu.CES.Components;
    using com.lordazo.shaqfu.Managers;
    using System;
    using UnityEngine;

    public class DependSystem : EntitySystem
    {
        private EventedList<DependComponent> dependComponents;

        public DependSystem() : base(new Type[] { typeof(DependComponent) })
        {
        }

        public DependSystem(params Type[] types) : base(types)
        {
        }

        protected override void Begin()
        {
            base.Begin();
            this.dependComponents = this.entityWorld.ComponentsManager.GetComponentsMapByType<DependComponent>();
        }

        /// <summary>
        /// The override is empty, so this system does no per-frame work and acts only on
        /// deactivation.
        /// </summary>
        public override void ProcessEntities(int entitiesCount)
        {

        }

        public override void DeactivateEntity(int entityIndex)
        {
            // Until Begin has fetched the map, deactivation does nothing here.
            if (this.dependComponents == null) return;
            DependComponent dependComponent = this.dependComponents[entityIndex];
            dependComponent.ParentIndex = -1;
            // Each child's ParentIndex is set to -1 and written back with SetElement. ChildIndexes
            // is cleared only after the loop has finished.
            foreach (int i in dependComponent.ChildIndexes) {
                DependComponent dependComponent2 = this.dependComponents[i];
                dependComponent2.ParentIndex = -1;
                this.dependComponents.SetElement(i, dependComponent2);
            }
            dependComponent.ChildIndexes.Clear();
            this.dependComponents.SetElement(entityIndex, dependComponent);
            
        }
    }
}
