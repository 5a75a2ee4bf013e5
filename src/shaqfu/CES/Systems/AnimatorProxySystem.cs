/*
 * Applies show and hide requests queued on an entity's animator proxy. Each key of setActiveEvents
 * is a child path under the entity's transform, and its value is the active flag to set. The queue
 * is emptied once every request has been applied. Entities without a proxy or with an empty queue
 * are left untouched.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using com.lordazo.DRAROLOR.CES;
using com.lordazo.DRAROLOR.CES.Systems;
using com.lordazo.DRAROLOR.CES.Components;

using com.lordazo.DRAROLOR.Utils;
using com.lordazo.DRAROLOR.Utils.Collections;

using UnityEngine;
using com.lordazo.shaqfu.CES.Components;

namespace com.lordazo.shaqfu.CES.Systems
{
    public class AnimatorProxySystem : ActiveSystem
    {
        private EventedList<GameObjectComponent> goComponents;

        public AnimatorProxySystem()
            : base(typeof(GameObjectComponent), typeof(AnimatorProxyComponent))
        {
        }

        public AnimatorProxySystem(params Type[] types)
            : base(types)
        {
        }

        protected override void Begin()
        {
            base.Begin();
            goComponents = entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
        }

        public override void ProcessEntity(int i)
        {
            if (null != goComponents[i].animatorProxyBehaviour)
            {
                if (null != goComponents[i].animatorProxyBehaviour.setActiveEvents)
                {
                    if (0 < goComponents[i].animatorProxyBehaviour.setActiveEvents.Count)
                    {
                        foreach (KeyValuePair<string, bool> pair in goComponents[i].animatorProxyBehaviour.setActiveEvents)
                        {
                            goComponents[i].transform.Find(pair.Key).gameObject.SetActive(pair.Value);
                        }
                        // Clearing after the loop keeps the collection unchanged while it is
                        // enumerated, and applies each request only once.
                        goComponents[i].animatorProxyBehaviour.setActiveEvents.Clear();
                    }
                }
            }
        }
    }
}
