/*
 * Casts a ray or sphere forward from an offset point on each active entity and records which
 * actors it struck. SetupEntity turns the component's layer names into a mask once, and Begin
 * caches the component maps that ProcessEntity reads. Each pass reuses one shared hit buffer and
 * maps every hit collider back to an entity through the level's mask mapping. It keeps only
 * "BaseActor" actors that lie ahead and pass a side test, then writes the hit list, distance range
 * and hit flag back to the RaycastComponent.
 */
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.CES.Systems;
using com.lordazo.DRAROLOR.Utils.Collections;
using com.lordazo.shaqfu.CES.Components;
using com.lordazo.shaqfu.Managers;

namespace com.lordazo.shaqfu.CES.Systems
{
    using System;

    using UnityEngine;

    public class RaycastSystem : ActiveSystem
    {
        private EventedList<GameObjectComponent> goComponents;

        private EventedList<RaycastComponent> raycastComponents;

        private EventedList<HitComponent> hitComponents;

        private EventedList<StringsComponent> stringsComponents;

        /// <summary>
        /// Shared result buffer reused by every cast; the non-allocating physics queries fill at
        /// most its 128 slots, so any hits past that are dropped.
        /// </summary>
        private RaycastHit[] hitsAllocated;

        public RaycastSystem()
            : base(new[] { typeof(RaycastComponent) })
        {
            this.hitsAllocated = new RaycastHit[128];
        }

        /// <summary>
        /// This overload allocates the same 128-hit buffer as the default constructor.
        /// </summary>
        public RaycastSystem(params Type[] types)
            : base(types)
        {
            this.hitsAllocated = new RaycastHit[128];
        }

        public override void SetupEntity(int entityIndex)
        {
            base.SetupEntity(entityIndex);

            // Fetched here rather than read from the field Begin fills, so setup does not depend
            // on Begin having run first.
            this.raycastComponents = this.entityWorld.ComponentsManager.GetComponentsMapByType<RaycastComponent>();

            RaycastComponent raycastComponent = this.raycastComponents[entityIndex];
            // Converts the component's layer names into the bitmask that ProcessEntity passes to
            // the casts, so the name lookup happens once per entity instead of every pass.
            raycastComponent.TargetLayer = LayerMask.GetMask(raycastComponent.targetLayer);
            this.raycastComponents.SetElement(entityIndex, raycastComponent);
        }

        protected override void Begin()
        {
            base.Begin(); 
            
            this.goComponents = this.entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
            this.raycastComponents = this.entityWorld.ComponentsManager.GetComponentsMapByType<RaycastComponent>();
            this.hitComponents = this.entityWorld.ComponentsManager.GetComponentsMapByType<HitComponent>();
            this.stringsComponents = this.entityWorld.ComponentsManager.GetComponentsMapByType<StringsComponent>();
        }

        public override void ProcessEntity(int i)
        {
            RaycastComponent raycastComponent = this.raycastComponents[i];

            // The offset is in the entity's local space with x fixed at 0: dy goes up and dx goes
            // forward. For example, dx 1 and dy 0.5 start the cast half a unit up and one unit
            // ahead of the pivot, rotated with the object.
            Vector3 attackVector = new Vector3(0f, this.raycastComponents[i].dy, this.raycastComponents[i].dx);
            Vector3 localCenter = this.goComponents[i].transform.TransformPoint(attackVector);

            Vector3 direction = this.goComponents[i].transform.forward;

            int mask = raycastComponent.TargetLayer;

            int totalHits = -1;
            Ray ray = new Ray(localCenter, direction);
            // A radius of zero or less gives a thin ray; a positive radius sweeps a sphere of that
            // size over the same distance.
            if (raycastComponent.radius <= 0)
            {
                // ray line
                totalHits = Physics.RaycastNonAlloc(ray, this.hitsAllocated, raycastComponent.distance, mask);
            }
            else
            {
                // ray sphere
                totalHits = Physics.SphereCastNonAlloc(
                    ray,
                    raycastComponent.radius,
                    this.hitsAllocated,
                    raycastComponent.distance,
                    mask);
            }

            raycastComponent.WasHit = totalHits > 0;
            raycastComponent.Entities.ClearIndexes();
            // These start at the opposite infinities so the first accepted hit sets both; if no
            // hit is accepted they stay infinite.
            raycastComponent.DistanceMax = float.NegativeInfinity;
            raycastComponent.DistanceMin = float.PositiveInfinity;
            if (raycastComponent.WasHit)
            {
                for (int j = 0; j < totalHits; j++)
                {
                    // Resolves the struck collider to its entity index. That entity's HitComponent
                    // names the owning actor, and a negative ActorId means the collider's own
                    // entity is the actor.
                    int hitMaskMappingIndex =
                        LevelManager.Instance.MaskMapping.GetIndexByCollider(this.hitsAllocated[j].collider);
                    int actorId = this.hitComponents[hitMaskMappingIndex].ActorId;
                    if (actorId < 0)
                    {
                        actorId = hitMaskMappingIndex;
                    }

                    int attackedGoIndex = actorId;
                    // With ownPivot, the position tests below use the hit entity's own transform
                    // instead of the actor's.
                    if (this.hitComponents[hitMaskMappingIndex].ownPivot)
                    {
                        attackedGoIndex = hitMaskMappingIndex;
                    }

                    // 'BaseActor' entities are hit, filter other objects.
                    if (this.stringsComponents[actorId].stringName == "BaseActor")
                    {
                        // Keeps only targets whose pivot is in front of the cast origin along the
                        // facing direction; a target behind or level with it gives a dot product
                        // of zero or less.
                        if (Vector3.Dot(this.goComponents[attackedGoIndex].transform.position - localCenter, direction) > 0)
                        {
                            // Unity reports a zero point for colliders that already overlap the
                            // sphere when the cast starts; those skip the side test and are kept.
                            if (Vector3.zero != this.hitsAllocated[j].point)
                            {
                                // Drops the hit when the x offset from pivot to hit point and the
                                // normal's x have opposite signs. For example, a point 1 unit
                                // right of the pivot with normal.x of -1 gives -1 and is skipped.
                                if ((this.hitsAllocated[j].point.x -
                                     this.goComponents[attackedGoIndex].transform.position.x)
                                    * this.hitsAllocated[j].normal.x < 0)
                                {
                                    continue;
                                }
                            }

                            // An actor struck through several colliders is appended once per
                            // collider.
                            raycastComponent.Entities.InnerList[raycastComponent.Entities.AddNewIndex()] = actorId;
                            raycastComponent.DistanceMax = Mathf.Max(
                                raycastComponent.DistanceMax,
                                this.hitsAllocated[j].distance);
                            raycastComponent.DistanceMin = Mathf.Min(
                                raycastComponent.DistanceMin,
                                this.hitsAllocated[j].distance);
                        }
                    }
                }
            }

            // Recomputed from the accepted list, so a cast whose hits were all filtered out leaves
            // WasHit false.
            raycastComponent.WasHit = raycastComponent.Entities.Total > 0;
            this.raycastComponents.SetElement(i, raycastComponent);
        }
    }
}
