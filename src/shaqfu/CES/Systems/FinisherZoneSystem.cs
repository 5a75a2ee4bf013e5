/*
 * Tracks which living entities stand inside finisher zones. SetupEntity gives the zone's game
 * object a ProxyBehaviour, maps each named socket transform to -1, and sets FreeCount to the
 * number of sockets. Each frame, ProcessEntity reads the proxy's trigger enter and exit colliders
 * and resolves each to an entity by its game object name. It then adds this zone to, or removes it
 * from, that entity's FinisherCollectorComponent.
 */
namespace com.lordazo.shaqfu.CES.Systems
{
    using System;
    using System.Collections.Generic;
    using com.lordazo.DRAROLOR.CES.Components;
    using com.lordazo.DRAROLOR.CES.Core;
    using com.lordazo.DRAROLOR.CES.Systems;
    using com.lordazo.DRAROLOR.Utils.Collections;
    using com.lordazo.DRAROLOR.Utils.Extensions;
    using com.lordazo.shaqfu.CES.Components;
    using UnityEngine;

    public class FinisherZoneSystem : EntitySystem
    {
        // EventedList(s) of components belonging to this System's cached entities, to be populated by the Begin() method.
        private EventedList<GameObjectComponent> goComponents;
        private EventedList<FinisherZoneComponent> finisherZoneComponents;
        private EventedList<HealthComponent> healthComponents;
        private EventedList<FinisherCollectorComponent> finisherCollectorComponents;

        public FinisherZoneSystem() : base(new Type[] { typeof(FinisherZoneComponent) })
        {
        }

        public FinisherZoneSystem(params Type[] types) : base(types)
        {
        }

        public override void SetupEntity(int entityIndex)
        {
            base.SetupEntity(entityIndex);

            this.goComponents = this.entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
            this.finisherZoneComponents = this.entityWorld.ComponentsManager.GetComponentsMapByType<FinisherZoneComponent>();

            GameObjectComponent goComponent = this.goComponents[entityIndex];

            // A proxy is added and cleared only when the object has none, and only then is
            // goComponent.proxyBehaivour assigned.
            if (null == goComponent.gameObject.GetComponent<ProxyBehaviour>())
            {
                goComponent.proxyBehaivour = goComponent.gameObject.AddComponent<ProxyBehaviour>();
                goComponent.proxyBehaivour.Clear();
            }

            this.goComponents.SetElement(entityIndex, goComponent);

            FinisherZoneComponent finisherZoneComponent = this.finisherZoneComponents[entityIndex];

            // Each socket is searched for by name anywhere below the zone's transform, starts
            // mapped to -1, and adds one to FreeCount, so three socket names give a FreeCount of
            // 3. If two names resolve to the same transform, Dictionary.Add throws.
            Dictionary<Transform, int> mapping = new Dictionary<Transform, int>();
            finisherZoneComponent.FreeCount = 0;
            foreach (String socketName in finisherZoneComponent.socketNames)
            {
                Transform socket = this.goComponents[entityIndex].transform.FindInChildrenRecursively(socketName);

                mapping.Add(socket, -1);
                finisherZoneComponent.FreeCount++;
            }
            finisherZoneComponent.Sockets = mapping;

            this.finisherZoneComponents.SetElement(entityIndex, finisherZoneComponent);
        }

        protected override void Begin()
        {
            base.Begin();
            this.goComponents = this.entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
            this.finisherZoneComponents = this.entityWorld.ComponentsManager.GetComponentsMapByType<FinisherZoneComponent>();
            this.healthComponents = this.entityWorld.ComponentsManager.GetComponentsMapByType<HealthComponent>();
            this.finisherCollectorComponents = this.entityWorld.ComponentsManager.GetComponentsMapByType<FinisherCollectorComponent>();
        }

        public override void ProcessEntity(int i)
        {
            // Inactive zones are skipped at this point.
            if (this.entityWorld.IsEntityActive(i) == false) return;
            
            ProxyBehaviour proxyBehaivour = this.goComponents[i].proxyBehaivour;

            // New arrivals are registered only while FreeCount is positive. Exits are handled in
            // every case, so an entity leaving a full zone is still removed from its collector.
            if (this.finisherZoneComponents[i].FreeCount > 0)
            {
                for (int t = 0; t < proxyBehaivour.triggersEnter.Total; t++)
                {
                    Collider col = proxyBehaivour.triggersEnter.InnerList[t];
                    // The collider's game object name is looked up with
                    // EntityWorld.GetIndexByName, and the index found selects the health and
                    // collector components.
                    int index = EntityWorld.GetIndexByName(col.gameObject.name);
                    // Dead entities are neither added to nor removed from any collector.
                    if (this.healthComponents[index].IsDead) continue;

                    FinisherCollectorComponent finisherCollectorComponent = this.finisherCollectorComponents[index];
                    finisherCollectorComponent.AddFinisherZoneIndex(i);
                    this.finisherCollectorComponents.SetElement(index, finisherCollectorComponent);
                }
            }

            for (int t = 0; t < proxyBehaivour.triggersExit.Total; t++)
            {
                Collider col = proxyBehaivour.triggersExit.InnerList[t];
                int index = EntityWorld.GetIndexByName(col.gameObject.name);
                // Exits use the same name lookup and the same dead check as arrivals.
                if (this.healthComponents[index].IsDead) continue;

                FinisherCollectorComponent finisherCollectorComponent = this.finisherCollectorComponents[index];
                finisherCollectorComponent.RemoveFinisherZoneIndex(i);
                this.finisherCollectorComponents.SetElement(index, finisherCollectorComponent);
            }
        }
    }
}
