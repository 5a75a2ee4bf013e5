/*
 * Turns trigger contacts into spawn events. SetupEntity makes sure the entity's game object has a
 * ProxyBehaviour. Each frame, ProcessEntity goes through the colliders the proxy recorded entering
 * its trigger and maps each one to an entity index through the level's mask mapping. It then
 * queues a "spawn" event aimed at that index on the entity's own BattleSpawnComponent.
 */
namespace com.lordazo.shaqfu.CES.Systems
{
    using com.lordazo.DRAROLOR.CES.Components;
    using com.lordazo.DRAROLOR.CES.Systems;
    using com.lordazo.DRAROLOR.Core;
    using com.lordazo.DRAROLOR.Utils.Collections;
    using com.lordazo.DRAROLOR.Utils.Extensions;
    using com.lordazo.shaqfu.CES.Components;
    using com.lordazo.shaqfu.Core;
    using com.lordazo.shaqfu.Managers;
    using System;
    using UnityEngine;

    public class EffectSpawnSystem : EntitySystem
    {
        private EventedList<GameObjectComponent> goComponents;
        private EventedList<BattleSpawnComponent> battleSpawnComponents;
        public EffectSpawnSystem() : base(new Type[] { typeof(EffectSpawnComponent) })
        {
        }

        public EffectSpawnSystem(params Type[] types) : base(types)
        {
        }

        protected override void Begin()
        {
            base.Begin();
            this.battleSpawnComponents = this.entityWorld.ComponentsManager.GetComponentsMapByType<BattleSpawnComponent>();
            this.goComponents = this.entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
        }

        public override void ProcessEntities(int entitiesCount)
        {
            if (this.CachedEntities == null) return;

            for (int i = 0; i < this.CachedEntities.Count; i++)
            {
                int index = this.CachedEntities[i];
                if (this.entityWorld.IsEntityActive(index) == false)
                {
                    continue;
                }
                this.ProcessEntity(index);
            }
        }

        public override void ProcessEntity(int entityIndex)
        {
            ProxyBehaviour proxyBehaivour = this.goComponents[entityIndex].proxyBehaivour;
            // Each collider adds its own event. The component is read and written back once per
            // collider, so several contacts in one frame queue several events, including repeats
            // for the same target.
            for (int i = 0; i < proxyBehaivour.triggersEnter.Total; i++)
            {
                Collider col = proxyBehaivour.triggersEnter.InnerList[i];
                int index = LevelManager.Instance.MaskMapping.GetIndexByCollider(col);
                BattleSpawnComponent battleSpawnComponent = this.battleSpawnComponents[entityIndex];

                battleSpawnComponent.AddEventAtTarget("spawn", index);

                this.battleSpawnComponents.SetElement(entityIndex, battleSpawnComponent);
            }
        }

        public override void SetupEntity(int entityIndex)
        {
            base.SetupEntity(entityIndex);
            this.goComponents = this.entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
            GameObjectComponent goComponent = this.goComponents[entityIndex];

            // A ProxyBehaviour is added and cleared only when the object has none, and
            // goComponent.proxyBehaivour is assigned only in that case. ProcessEntity reads that
            // field.
            if (null == goComponent.gameObject.GetComponent<ProxyBehaviour>())
            {
                goComponent.proxyBehaivour = goComponent.gameObject.AddComponent<ProxyBehaviour>();
                goComponent.proxyBehaivour.Clear();
            }

            this.goComponents.SetElement(entityIndex, goComponent);
        }
    }
}
