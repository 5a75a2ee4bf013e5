/*
 * Adds the frame time to BattleStatsComponent.TimeElapsed each frame, for cached entities that are
 * active. The default constructor targets entities with BattleStatsComponent and InputComponent;
 * the params constructor lets a subclass choose other component types.
 */
using UnityEngine;
using com.lordazo.DRAROLOR.CES.Systems;
using com.lordazo.shaqfu.CES.Components;
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.Utils.Collections;
using com.lordazo.DRAROLOR.Utils.Extensions;

namespace com.lordazo.shaqfu.CES.Systems
   {
       public class BattleStatsSystem : EntitySystem
    {
        protected EventedList<GameObjectComponent> goComponents;
        protected EventedList<BattleStatsComponent> battleStatsComponents;

        public BattleStatsSystem() : base(typeof(BattleStatsComponent), typeof(InputComponent))
        {

        }

        public BattleStatsSystem(params System.Type[] types) : base(types)
        {

        }

        protected override void Begin()
        {
            base.Begin();
            goComponents = entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
            battleStatsComponents = entityWorld.ComponentsManager.GetComponentsMapByType<BattleStatsComponent>();
        }

        public override void ProcessEntity(int i)
        {
            BattleStatsComponent component = battleStatsComponents[i];
            // Time.deltaTime is in seconds, so TimeElapsed is the active time in seconds.
            component.TimeElapsed += Time.deltaTime;
            battleStatsComponents.SetElement(i, component);
        }

        /// <summary>
        /// Walks CachedEntities instead of a count; it does nothing while the cache is null, and
        /// skips entities that are inactive.
        /// </summary>
        public override void ProcessEntities(int entitiesCount)
        {
            if(null == CachedEntities)
            {
                return;
            }
            for (int i = 0; i < CachedEntities.Count; i++)
            {
                int index = CachedEntities[i];
                if(!entityWorld.IsEntityActive(index, false))
                {
                    continue;
                }
                ProcessEntity(index);
            }
        }
    }
}
