/*
 * Spins each active entity's transform around its local axes while its rotation component says it
 * is rotating. The per-second Euler angles are scaled by the frame time, so with RotationPerSecond
 * (0, 90, 0) at 60 frames a second each frame turns about 1.5 degrees on Y.
 */
using com.lordazo.DRAROLOR.CES.Components;
using System;
using com.lordazo.DRAROLOR.Utils.Collections;
using com.lordazo.DRAROLOR.CES.Core;
using UnityEngine;
using com.lordazo.DRAROLOR.Core;

namespace com.lordazo.DRAROLOR.CES.Systems
{
    public class RotationSystem : EntitySystem
    {
        EventedList<GameObjectComponent> goComponents;
        EventedList<RotationComponent> rotationComponents;

        public RotationSystem()
            : base(typeof(RotationComponent))
        {
            // Only this constructor sets ExecuteOnStates; the constructor that takes types keeps
            // whatever the base sets.
            ExecuteOnStates = PlayStateTypes.UNKNOWN;
        }

        public RotationSystem(params Type[] types)
            : base(types)
        {
        }

        protected override void Begin()
        {
            base.Begin();
            goComponents = entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
            rotationComponents = entityWorld.ComponentsManager.GetComponentsMapByType<RotationComponent>();
        }

        public override void ProcessEntity(int i)
        {
            if (!entityWorld.IsEntityActive(i, false)) return;
            if (!rotationComponents[i].IsRotating) return;

            goComponents[i].transform.Rotate(rotationComponents[i].RotationPerSecond * Time.deltaTime, Space.Self);
        }
    }
}
