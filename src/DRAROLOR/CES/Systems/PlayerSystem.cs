/*
 * Runs the per-entity step for only one entity, the current player, rather than for every entity
 * the system matches. Process looks up the player's index through ModHelper on each call and skips
 * it when the index is negative or its health component reports it dead. The empty PreProcess and
 * ProcessEntities overrides leave the base batch path with nothing to do.
 */
using System;
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.CES.Core;
using com.lordazo.DRAROLOR.Utils.Collections;
using com.lordazo.shaqfu.CES.Components.Mods;

namespace com.lordazo.DRAROLOR.CES.Systems
{
    public class PlayerSystem : EntitySystem
    {
        public PlayerSystem(params Type[] types) : base(types)
        {
        }

        /// <summary>
        /// Always reports the system as cached, and assigning any value sets the base flag to true.
        /// </summary>
        public override bool IsCached
        {
            get
            {
                return true;
            }
            set
            {
                base.IsCached = true;
            }
        }

        protected EventedList<HealthComponent> healthComponents;

        protected override void Begin()
        {
            healthComponents = entityWorld.ComponentsManager.GetComponentsMapByType<HealthComponent>();
        }

        public override void Process()
        {
            if (!CheckProcessing()) return;

            // Begin reads the health map again on every pass, so healthComponents is current
            // before it is indexed.
            Begin();
            int curIndex = ModHelper.GetCurrentPlayerIndex(entityWorld);
            if (curIndex >= 0)
            {
                if (!healthComponents[curIndex].IsDead)
                {
                    ProcessEntity(curIndex);
                }
            }
            End();
        }

        protected override void PreProcess()
        {
        }

        public override void ProcessEntities(int entitiesCount)
        {
        }
    }
}
