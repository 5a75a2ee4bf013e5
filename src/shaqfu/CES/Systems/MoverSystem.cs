/*
 * Moves entities each frame either by setting a rigidbody's horizontal velocity or by integrating
 * a velocity and gravity into the transform position. ProcessActiveOnly walks the active list,
 * drops entities the world no longer reports as active, skips disabled movers and hands the rest
 * to ProcessEntity. Per-entity state (Timer, Velocity, Gravity) lives in MoverComponent and is
 * stored back with SetElement after each change. Velocity may also be written by other systems,
 * such as PursuitSystem below, before this system integrates it. DeactivateEntity clears that
 * state so a reused entity starts from rest.
 */
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.CES.Systems;
using com.lordazo.DRAROLOR.Utils.Collections;
using com.lordazo.shaqfu.CES.Components;
using UnityEngine;

namespace com.lordazo.shaqfu.CES.Systems
{
    public class MoverSystem : ActiveSystem
    {
        EventedList<GameObjectComponent> goComponents;
        EventedList<MoverComponent> moverComponents;

        public MoverSystem() : base(typeof(MoverComponent))
        {
        }

        protected override void Begin ()
        {
            base.Begin ();
            goComponents = entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent> ();
            moverComponents = entityWorld.ComponentsManager.GetComponentsMapByType<MoverComponent> ();

        }

        public override void ProcessActiveOnly ()
        {

            // Iterates backwards so RemoveIndexAt(i) only shifts entries already visited and none
            // are skipped.
            for (int i = ActiveEntities.Total - 1; i >= 0; i--) {

                if (!entityWorld.IsEntityActive (ActiveEntities.InnerList [i], true)) {
                    ActiveEntities.RemoveIndexAt (i);
                    continue;
                }

                if (moverComponents [ActiveEntities.InnerList [i]].IsDisabled)
                    continue;

                ProcessEntity (ActiveEntities.InnerList [i]);
            }
        }

        public override void ProcessEntity (int entityIndex)
        {
            var goc = goComponents [entityIndex];
            var mc = moverComponents [entityIndex];
            // Timer accumulates until it reaches delay; with delay 0.5 and a 0.02 s frame,
            // movement starts on the 25th frame. The timer is stored even while waiting, otherwise
            // it would never advance.
            mc.Timer += Time.deltaTime;
            if (mc.Timer < mc.delay) {
                moverComponents.SetElement (entityIndex, mc);
                return;
            }
            if (mc.rigidbody) {
                var vel = goc.rigidBody.velocity;
                // Only x is replaced, so y and z keep what the physics engine computed, including
                // its own gravity.
                vel.x = mc.speed;
                if (mc.IsInverse)
                    vel.x = -mc.speed;
                goc.rigidBody.velocity = vel;
            } else {
                var pos = goc.transform.position;
                // Velocity is integrated from Gravity each frame, e.g. Gravity (0,-10,0) at dt 0.1
                // lowers Velocity.y by 1 per frame. IsInverse then negates the whole vector,
                // gravity part included.
                mc.Velocity += mc.Gravity * Time.deltaTime;
                var gravity = mc.Velocity;
                if (mc.IsInverse)
                    gravity = -mc.Velocity;
                pos += gravity * Time.deltaTime;

                goc.transform.position = pos;
            }

            goComponents.SetElement (entityIndex, goc);
            moverComponents.SetElement (entityIndex, mc);
        }

        public override void DeactivateEntity (int entityIndex)
        {
            var mc = moverComponents [entityIndex];

            // Gravity is cleared along with Velocity, so whatever set it must set it again after
            // reactivation.
            mc.Velocity = Vector3.zero;
            mc.Gravity = Vector3.zero;
            mc.Timer = 0f;

            moverComponents.SetElement (entityIndex, mc);
            if (mc.rigidbody) {
                goComponents [entityIndex].rigidBody.velocity = Vector3.zero;
            }
        }
    }
}
