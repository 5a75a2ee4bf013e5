/*
 * Draws and arms a beam between an entity and its first dependent child. SetupEntity picks a
 * renderer from renderType, wrapping the LineRenderer for an empty or "line" value and
 * ArcReactor_Arc for "arc", and starts with attack collision disabled. ProcessEntity holds
 * collision off while StartTimer counts down and turns it on after that. It then moves the
 * renderer's two ends to the entity's and the target's positions each frame. DeactivateEntity
 * turns collision off again.
 */
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.CES.Systems;
using com.lordazo.DRAROLOR.Utils.Collections;
using com.lordazo.shaqfu.CES.Components;
using System;
using UnityEngine;

namespace com.lordazo.shaqfu.CES.Systems {
    public class LaserSystem : EntitySystem {
        private EventedList<GameObjectComponent> goComponents;
        private EventedList<LaserComponent> laserComponents;
        private EventedList<DependComponent> dependComponents;
        private EventedList<AttackCollisionComponent> attackCollisionComponents;

        //======================================================================================================
        public LaserSystem()
            : base(typeof(LaserComponent), typeof(GameObjectComponent)) {
        }

        //======================================================================================================
        public LaserSystem(params Type[] types)
            : base(types) {
        }

        //======================================================================================================
        protected override void Begin() {
            base.Begin();
            goComponents = entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
            laserComponents = entityWorld.ComponentsManager.GetComponentsMapByType<LaserComponent>();
            dependComponents = entityWorld.ComponentsManager.GetComponentsMapByType<DependComponent>();
            attackCollisionComponents = entityWorld.ComponentsManager.GetComponentsMapByType<AttackCollisionComponent>();
        }

        //======================================================================================================
        public override void SetupEntity(int entityIndex) {
            base.SetupEntity(entityIndex);
            goComponents = entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
            laserComponents = entityWorld.ComponentsManager.GetComponentsMapByType<LaserComponent>();
            attackCollisionComponents = entityWorld.ComponentsManager.GetComponentsMapByType<AttackCollisionComponent>();

            LaserComponent laserComponent = laserComponents[entityIndex];
            // Any renderType other than empty, "line" or "arc" leaves LaserRender as it was.
            if(string.IsNullOrEmpty(laserComponent.renderType) || laserComponent.renderType == "line") {
                LaserLineRender lineRender = new LaserLineRender() {
                    LineRenderer = goComponents[entityIndex].gameObject.GetComponent<LineRenderer>()
                };
                laserComponent.LaserRender = lineRender;
            } else if (laserComponent.renderType == "arc") {
				LaserArcRender arcRender = new LaserArcRender() {
                    ArcRenderer = goComponents[entityIndex].gameObject.GetComponent<ArcReactor_Arc>()
                };
                laserComponent.LaserRender = arcRender;
            }
            laserComponents.SetElement(entityIndex, laserComponent);

            AttackCollisionComponent attackCollisionComponent = attackCollisionComponents[entityIndex];
            // Collision starts off so the beam cannot hit anything before the warm-up ends.
            attackCollisionComponent.IsEnabled = false;
            attackCollisionComponents.SetElement(entityIndex, attackCollisionComponent);
        }

        //======================================================================================================
        public override void ProcessEntity(int entityIndex) {
            // During warm-up the timer is decremented and collision is forced off. Example: a
            // StartTimer of 0.5 at 60 frames per second lasts about 30 frames.
            if(laserComponents[entityIndex].StartTimer > 0) {
                LaserComponent laserComponent = laserComponents[entityIndex];
                laserComponent.StartTimer -= Time.deltaTime;
                laserComponents.SetElement(entityIndex, laserComponent);
                if(attackCollisionComponents[entityIndex].IsEnabled) {
                    AttackCollisionComponent attackCollisionComponent = attackCollisionComponents[entityIndex];
                    attackCollisionComponent.IsEnabled = false;
                    attackCollisionComponents.SetElement(entityIndex, attackCollisionComponent);
                }
                return;
            }
            // On the first frame after warm-up collision is enabled, and the component is written
            // only when its state actually changes.
            if(false == attackCollisionComponents[entityIndex].IsEnabled) {
                AttackCollisionComponent attackCollisionComponent = attackCollisionComponents[entityIndex];
                attackCollisionComponent.IsEnabled = true;
                attackCollisionComponents.SetElement(entityIndex, attackCollisionComponent);
            }
            // Collision is already enabled at this point, so a beam with no renderer still hits
            // but is not drawn.
            if(null == laserComponents[entityIndex].LaserRender)
                return;

            // The beam's end is the first child recorded in DependComponent; a negative index
            // means there is none, so nothing is drawn.
            int targetIndex = dependComponents[entityIndex].GetFirstChild();
            if(targetIndex < 0)
                return;

            // Both ends use world-space transform positions, so the beam follows the entity and
            // the target as they move.
            Vector3 startPoint = goComponents[entityIndex].transform.position;
            Vector3 endPoint = goComponents[targetIndex].transform.position;

            laserComponents[entityIndex].LaserRender.SetPosition(startPoint, endPoint);
        }
        //======================================================================================================
        public override void ProcessEntities(int entitiesCount) {
            // Entities that are not active are skipped, so warm-up timers do not advance for them.
            if(null == CachedEntities)
                return;
            for(int i = 0; i < CachedEntities.Count; i++) {
                int i1 = CachedEntities[i];

                if(false == entityWorld.IsEntityActive(i1))
                    continue;

                ProcessEntity(i1);
            }
        }

        public override void DeactivateEntity(int entityIndex) {
            // Deactivation turns collision off but leaves StartTimer as it stands.
            AttackCollisionComponent attackCollisionComponent = attackCollisionComponents[entityIndex];
            attackCollisionComponent.IsEnabled = false;
            attackCollisionComponents.SetElement(entityIndex, attackCollisionComponent);
        }
    }
}
