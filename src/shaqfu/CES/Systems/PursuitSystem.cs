/*
 * Steers entities toward a target entity found by name, producing a velocity that MoverSystem then
 * integrates into movement. Each entity first waits out its StartTimer, then resolves lookupName
 * to an index on every frame and sets MoverComponent.Velocity toward the target at a fixed speed.
 * Close to the target the velocity is zeroed. DeactivateEntity restores the pursuit component's
 * defaults.
 */
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.CES.Systems;
using com.lordazo.DRAROLOR.Utils.Collections;
using com.lordazo.shaqfu.CES.Components;
using System;
using UnityEngine;

namespace com.lordazo.shaqfu.CES.Systems
{
    public class PursuitSystem : EntitySystem
    {
        EventedList<GameObjectComponent> goComponents;
        EventedList<MoverComponent> moverComponents;
        EventedList<PursuitComponent> pursuitComponents;

        public PursuitSystem() : base(typeof(PursuitComponent), typeof(MoverComponent)) { }
        public PursuitSystem(params Type[] types) : base(types) { }

        protected override void Begin()
        {
            base.Begin();
            goComponents = entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
            moverComponents = entityWorld.ComponentsManager.GetComponentsMapByType<MoverComponent>();
            pursuitComponents = entityWorld.ComponentsManager.GetComponentsMapByType<PursuitComponent>();
        }

        public override void ProcessEntity(int entityIndex)
        {
            // StartTimer counts down by frame time; nothing is pursued until it drops to zero or
            // below.
            if (pursuitComponents[entityIndex].StartTimer > 0)
            {
                var pc0 = pursuitComponents[entityIndex];
                pc0.StartTimer -= Time.deltaTime;
                pursuitComponents.SetElement(entityIndex, pc0);
                return;
            }
            var lookupIndex = -1;
            if (!string.IsNullOrEmpty(pursuitComponents[entityIndex].lookupName))
            {
                lookupIndex = entityWorld.GetIndex(pursuitComponents[entityIndex].lookupName);
            }
            // With no name or an unregistered name, the mover's velocity is left as it was.
            if (lookupIndex < 0)
                return;
            var pos = goComponents[entityIndex].transform.position;

            var lookPos = goComponents[lookupIndex].transform.position;

            if (pursuitComponents[entityIndex].isGround)
            {
                // For ground pursuers the target is projected onto the ground and then raised by
                // dy, so they chase a point at a fixed height above the ground.
                lookPos = shaqfu.Utils.PhysicsUtils.GetGroundPosition(entityIndex, lookPos);
                lookPos.y += pursuitComponents[entityIndex].dy;
            }

            var dir = lookPos - pos;
            var m = moverComponents[entityIndex];

            // epsilon is compared with the squared distance, so epsilon 0.01 stops the pursuer
            // within 0.1 units.
            if (dir.sqrMagnitude < pursuitComponents[entityIndex].epsilon)
            {
                m.Velocity = Vector3.zero;
                moverComponents.SetElement(entityIndex, m);
                return;
            }

            // Speed is constant regardless of distance, e.g. a target (3,4,0) away at speed 2
            // gives velocity (1.2,1.6,0).
            m.Velocity = dir.normalized * pursuitComponents[entityIndex].speed;
            moverComponents.SetElement(entityIndex, m);
        }

        /// <summary>
        /// entitiesCount is not used; inactive entities in the cached list are skipped.
        /// </summary>
        public override void ProcessEntities(int entitiesCount)
        {
            if (CachedEntities == null)
            {
                return;
            }
            for (var i = 0; i < CachedEntities.Count; i++)
            {
                var entityIndex = CachedEntities[i];

                if (!entityWorld.IsEntityActive(entityIndex, false))
                {
                    continue;
                }

                ProcessEntity(entityIndex);
            }
        }

        public override void DeactivateEntity(int entityIndex)
        {
            var pc = pursuitComponents[entityIndex];
            pc.ApplyDefault(entityIndex);
            pursuitComponents.SetElement(entityIndex, pc);
        }
    }
}
