/*
 * Moves the session camera through a three-level chain: the camera sits under a target mover,
 * which sits under a camera mover holding the path and two side colliders. Init finds these
 * objects after the base has set up the camera. Position comes from two routes. The Animator's
 * float parameters set how far the target mover is pulled toward TargetPosition, and MoveToPlayer
 * snaps the camera mover onto the path at the player's x. The Animator and the time scaler run
 * only while the play state is PLAY.
 */
using System.Collections.Generic;
using com.lordazo.DRAROLOR.Core;
using com.lordazo.DRAROLOR.CES.Components;
using UnityEngine;
using com.lordazo.DRAROLOR.CES.Core;
using com.lordazo.DRAROLOR.Utils.Collections;
using com.lordazo.shaqfu.CES.Components;

namespace com.lordazo.shaqfu.Core
{
    public class SessionCameraManager : GMCameraManager
    {
        #region Public Properties

        public Vector3 TargetPosition { get; set; }

        public float LeftBound { get; set; }

        /// <summary>
        /// Reads and writes the camera mover, the camera's grandparent, not the camera itself.
        /// </summary>
        public Vector3 cameraPosition
        {
            get
            {
                return cameraMover.position;
            }

            set
            {
                cameraMover.position = value;
            }
        }

        /// <summary>
        /// The camera's actual world position, which can differ from cameraPosition by the target
        /// mover's and camera's own offsets.
        /// </summary>
        public Vector3 realCameraPosition
        {
            get { return CurrentCameraTransform.position; }
        }

        #endregion

        #region Private Fields

        private Animator animator;
        private TestCamera cameraPath;
        private Transform cameraMover;
        private Transform targetMover;
        private Transform[] colliderTransforms;
   

        /// <summary>
        /// Cache for GetStringHash. It is created in Init, so lookups before Init fail.
        /// </summary>
        private Dictionary<string, int> hashes;

        #endregion


        #region Constructors

        public SessionCameraManager(GameMode pGameMode, string pCameraName)
            :base ( pGameMode,  pCameraName)
        {
            
        }
        #endregion

        #region Public Methods

        public override void Init()
        {
            base.Init();

            // Needs base.Init to have created CurrentCamera. The camera's parent and grandparent
            // must both exist.
            targetMover = CurrentCamera.GetComponent<Transform>().parent;
            cameraMover = targetMover.parent;
            animator = CurrentCamera.GetComponent<Animator>();
            cameraPath = cameraMover.GetComponent<TestCamera>();
            // Both children must exist under the camera mover, because SetupCameraColliders
            // rotates them right away.
            colliderTransforms = new Transform[] { cameraMover.Find("Colliders/Left"), cameraMover.Find("Colliders/Right") };

            SetupCameraColliders();

            hashes = new Dictionary<string, int>();
        }

        public override void Activate()
        {
            base.Activate();

            // Each activation fires the Animator's "Reset" trigger.
            SetTrigger("Reset");
        }

        public void SetTrigger(string name)
        {
            // Null or empty names are skipped; the other setters pass names through unchecked.
            if (string.IsNullOrEmpty(name)) return;

            animator.SetTrigger(name);
        }

        public void SetInteger(string name, int value)
        {
            animator.SetInteger(name, value);
        }

        public void SetBool(string name, bool value)
        {
            animator.SetBool(name, value);
        }

        public void SetFloat(string name, float value)
        {
            animator.SetFloat(name, value);
        }

        #endregion

        #region Private Methods

        private int GetStringHash(string hashName)
        {
            if (!hashes.ContainsKey(hashName))
            {
                // Each name is hashed once and then served from the dictionary.
                hashes.Add(hashName, Animator.StringToHash(hashName));
            }

            int hash = hashes[hashName];

            return hash;
        }
        #endregion

        #region Anims
        public void SetupCameraColliders()
        {
            float area = ShaqFuGame.Instance.GetConfigFloat("colliderArea");

            // Converts the vertical field of view to a horizontal one at a 16:9 ratio, widened by
            // the colliderArea config value. With 60° and area 1: tan 30° × 16/9 ≈ 1.026, atan ≈
            // 45.76°, so the full angle is about 91.5°.
            float viewAngleRad = 2.0f * Mathf.Atan(Mathf.Tan(0.5f * CurrentCamera.fieldOfView * Mathf.Deg2Rad) * 16 * area / 9);
            // Each collider turns 90° plus the half-angle about the up axis, mirrored left and
            // right. With the example above, that is about ∓135.76°.
            colliderTransforms[0].localEulerAngles = -(90 + 0.5f * viewAngleRad * Mathf.Rad2Deg) * Vector3.up;
            colliderTransforms[1].localEulerAngles = (90 + 0.5f * viewAngleRad * Mathf.Rad2Deg) * Vector3.up;
        }

        public void MoveToTarget()
        {
            // Each axis uses its own Animator float as the Lerp weight, which Unity clamps to 0–1.
            // For example, a mover x of 0, target x of 10 and TargetX of 0.3 give x = 3. At 0 the
            // target mover sits on the camera mover.
            targetMover.position = new Vector3(
                          Mathf.Lerp(cameraMover.position.x, TargetPosition.x, animator.GetFloat("TargetX")),
                          Mathf.Lerp(cameraMover.position.y, TargetPosition.y, animator.GetFloat("TargetY")),
                          Mathf.Lerp(cameraMover.position.z, TargetPosition.z, animator.GetFloat("TargetZ")));
        }

        public float GetTargetY(float targetX)
        {
            // Y and Z come from the path's curves evaluated at x, so the camera height and depth
            // follow the path.
            return cameraPath.PositionY.Evaluate(targetX);
        }

        public float GetTargetZ(float targetX)
        {
            return cameraPath.PositionZ.Evaluate(targetX);
        }
        public void SetCameraPath(TestCamera cameraPath)
        {
            this.cameraPath = cameraPath;
        }


        public void MoveToPlayer()
        {
            EntityWorld ew = Game.Instance.CurrentGameMode.EntityWorld;

            int playerIndex = ew.PlayerIndex;
            EventedList<GameObjectComponent> gameObjectComponents = ew.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
            EventedList<CameraTrackingComponent> cameraTrackingComponents = ew.ComponentsManager.GetComponentsMapByType<CameraTrackingComponent>();

            float playerPositionX = gameObjectComponents[playerIndex].transform.position.x;

            // Zero velocity and a target at the player's current x mean tracking starts at rest
            // where the player stands. The updated component is written back with SetElement.
            var cameraTrackingComponent = cameraTrackingComponents[playerIndex];
            cameraTrackingComponent.Velocity = 0.0f;
            cameraTrackingComponent.CurrentTarget = playerPositionX;
            cameraTrackingComponents.SetElement(playerIndex, cameraTrackingComponent);

            cameraPosition = new Vector3(playerPositionX, GetTargetY(playerPositionX), GetTargetZ(playerPositionX));
        }

        public override void PlayStateChanged(PlayStateTypes prevState, PlayStateTypes newState)
        {
            // The Animator and time scaler run only in PLAY. When leaving PLAY, the global time
            // scale is forced back to 1 whatever the scaler left it at.
            animator.enabled = (newState == PlayStateTypes.PLAY);
            CurrentCamera.GetComponent<TestTimeScaler>().enabled = (newState == PlayStateTypes.PLAY);

            if (newState != PlayStateTypes.PLAY)
                Time.timeScale = 1.0f;
        }
        #endregion
    }
}
