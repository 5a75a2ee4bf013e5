/*
 * Moves the session camera each frame toward the tracked entity's GameObject by integrating a
 * horizontal velocity stored on that entity's CameraTrackingComponent. Begin caches the component
 * lists and reads the left-bound offset from config. ProcessEntity then smooths a target X, adds
 * acceleration from the angle between camera and target, damps and clamps the velocity, and eases
 * Y and Z toward heights from the camera manager. It then writes the component back and calls
 * MoveToTarget. While a zone is active or the down-arrow direction holds, the target is kept near
 * the last player X using that zone's gaps; otherwise the camera's left bound only ratchets
 * rightwards.
 */
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.Utils.Collections;
using com.lordazo.shaqfu.CES.Components;
using com.lordazo.shaqfu.Core;
using com.lordazo.shaqfu.Managers;
using UnityEngine;

namespace com.lordazo.shaqfu.CES.Systems
{
    public class CameraTrackingSystem : com.lordazo.DRAROLOR.CES.Systems.EntitySystem
    {
        public const string ShakeTrigger = "Shake";

        private EventedList<GameObjectComponent> goComponents;
        private EventedList<CameraTrackingComponent> trackingComponents;
        private EventedList<ZoneComponent> zoneComponents;
        /// <summary>
        /// NaN means the offset has not been read yet, so Begin reads it from config only the first
        /// time it runs.
        /// </summary>
        private float _cameraLeftBoundOffset = float.NaN;
        
        public CameraTrackingSystem() : base(typeof(CameraTrackingComponent)) { }
        public CameraTrackingSystem(params System.Type[] types) : base(types) { }

        protected override void Begin()
        {
            base.Begin();
            
            goComponents = entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
            trackingComponents = entityWorld.ComponentsManager.GetComponentsMapByType<CameraTrackingComponent>();
            zoneComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ZoneComponent>();

            if (float.IsNaN(_cameraLeftBoundOffset))
            {
                _cameraLeftBoundOffset = ShaqFuGame.Instance.GetConfigFloat("cameraLeftBoundOffset");
            }
        }

        public override void ProcessEntity(int i)
        {
            if (!entityWorld.IsEntityActive(i)) return;

            if (trackingComponents[i].IsDisabled)
                return;
            
            //Positions
            SessionCameraManager camManager = ShaqFuGame.Instance.SessionCamera;
            Vector3 target = goComponents[i].transform.position;
            Vector3 camPos = camManager.cameraPosition;
            CameraTrackingComponent trackingComponent = trackingComponents[i];

            float targetX = target.x;
            if (ZoneManager.Instance.IsCutsceneActive.HasValue && ZoneManager.Instance.IsCutsceneActive.Value)
            {
                // Velocity is zeroed during a cutscene, but the rest of the update still runs and
                // may add velocity again in the same frame.
                trackingComponent.Velocity = 0;
            }

            if (ZoneManager.Instance.IsZoneActive() || ZoneManager.Instance.IsDownArrowDirection())
            {
                float cameraGap = zoneComponents[ZoneManager.Instance.LastZoneId].cameraGap;
                float cameraLeftGap = zoneComponents[ZoneManager.Instance.LastZoneId].leftCameraGap;
                
                // A left gap of about zero is treated as unset and the window becomes symmetric,
                // e.g. cameraGap 3 gives the clamp range -3 to 3.
                if (System.Math.Abs(cameraLeftGap) < 0.001f)
                {
                    cameraLeftGap = -cameraGap;
                }

                // Keeps the target within the zone window around the last player X, e.g.
                // LastPlayerX 10, target.x 15 and gaps -3 and 3 give targetX 13.
                targetX = ZoneManager.Instance.LastPlayerX + Mathf.Clamp(target.x - ZoneManager.Instance.LastPlayerX, cameraLeftGap, cameraGap);

                // Exponential smoothing toward targetX: with targetSmoothing 0.5 the remaining gap
                // halves every second of deltaTime, a value of 0 snaps at once and 1 never moves.
                float newCameraTarget = (trackingComponent.CurrentTarget - targetX) *  Mathf.Pow(trackingComponent.targetSmoothing, Time.deltaTime) + targetX;
                trackingComponent.CurrentTarget = newCameraTarget;
                targetX = newCameraTarget;

                // Bearing to the target in degrees; squaring it with its sign makes the
                // acceleration grow quadratically with the angle, and deltaTime is capped at 0.04
                // so a long frame cannot add a large jump.
                float diff = Mathf.Atan2(targetX - camPos.x, target.z - camPos.z) * Mathf.Rad2Deg;

                trackingComponent.Velocity += Mathf.Min(Time.deltaTime, 0.04f) * diff * diff * Mathf.Sign(diff);
            }
            else
            {
                // LeftBound never decreases here, so the target cannot fall more than
                // _cameraLeftBoundOffset left of the furthest X reached.
                camManager.LeftBound = Mathf.Max(camManager.LeftBound, targetX);

                targetX = Mathf.Max(targetX, camManager.LeftBound - _cameraLeftBoundOffset);

                float newCameraTarget = (trackingComponent.CurrentTarget - targetX)*  Mathf.Pow(trackingComponent.targetSmoothing, Time.deltaTime) + targetX;
                trackingComponent.CurrentTarget = newCameraTarget;
                targetX = newCameraTarget;

                // E.g. thresholds -10 and 20 give center 5 and extents 15, so diffX is distanceX -
                // 15 and velocity changes only when distanceX lies outside 10 to 20.
                float center = 0.5f * (trackingComponent.thresholdAngleLeft + trackingComponent.thresholdAngleRight);
                float extents = 0.5f * (trackingComponent.thresholdAngleRight - trackingComponent.thresholdAngleLeft);

                float distanceX = Mathf.Atan2(targetX - camPos.x, target.z - camPos.z) * Mathf.Rad2Deg;
                float diffX = distanceX - extents;
                if (Mathf.Abs(diffX) > center)
                {
                    trackingComponent.Velocity += Time.deltaTime * Mathf.Pow(Mathf.Abs(diffX) - center, 2) * Mathf.Sign(diffX);
                }
            }

            float targetY = camManager.GetTargetY(targetX);
            float targetZ = camManager.GetTargetZ(targetX);

            // Drag damping that depends on frame time, e.g. drag 2 and deltaTime 0.5 halve the
            // velocity.
            trackingComponent.Velocity *= 1f / (1 + Time.deltaTime * trackingComponent.drag);
            trackingComponent.Velocity = Mathf.Clamp(trackingComponent.Velocity, -trackingComponent.maxVelocity, trackingComponent.maxVelocity);

            camPos.x += trackingComponent.Velocity * Time.deltaTime;
            camPos.y = Mathf.Lerp(camPos.y, targetY, Time.deltaTime * trackingComponent.camSpeed);
            camPos.z = Mathf.Lerp(camPos.z, targetZ, Time.deltaTime * trackingComponent.camSpeed);

            camManager.cameraPosition = camPos;

            // Changes made to the local trackingComponent reach the list only through SetElement.
            trackingComponents.SetElement(i, trackingComponent);

            // Runs after cameraPosition has been set so the manager moves toward this frame's
            // position.
            camManager.MoveToTarget();
        }
    }
}
