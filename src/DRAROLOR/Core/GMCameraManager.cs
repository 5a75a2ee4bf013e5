/*
 * Ties a game mode to one scene camera found by name, turning it on when the mode's managers
 * activate and off when they deactivate. Init looks the camera up, caches its transform and
 * disables it, so it stays off until Activate. Activate repeats the lookup when Init found
 * nothing, which lets a camera that appears later still be used.
 */
using UnityEngine;
using com.lordazo.DRAROLOR.Utils.Extensions;

namespace com.lordazo.DRAROLOR.Core
{
    public class GMCameraManager : GMManager
    {
        private string cameraName;

        /// <summary>
        /// Without a name, neither Init nor Activate looks up a camera, so CurrentCamera stays null
        /// unless it is set through the property.
        /// </summary>
        public GMCameraManager( GameMode pGameMode ) : base ( pGameMode ) {  }

        public GMCameraManager(GameMode pGameMode, string pCameraName) : base(pGameMode)
        {
            cameraName = pCameraName;
        }

        public Camera CurrentCamera { get; set; }

        public Transform CurrentCameraTransform { get; set; }

        public override void Init()
        {

            // get the camera by name, store it in the manager
            CurrentCamera = string.IsNullOrEmpty(cameraName) ? null : GameObjectEx.Find<Camera>(cameraName);
            // Leaves the camera unset if no camera with this name is found, or if the manager was
            // built without a name.
            if (null == CurrentCamera)
                return;
            CurrentCameraTransform = CurrentCamera.transform;
            CurrentCamera.enabled = false;
        }

        public override void PreInit()
        {
        }

        public override void PreDeactivate()
        {
        }

        public override void Activate()
        {
            if (null == CurrentCamera && !string.IsNullOrEmpty(cameraName))
                CurrentCamera = GameObjectEx.Find<Camera>(cameraName);

            if (null != CurrentCamera)
            {
                CurrentCamera.gameObject.SetActive(true);
                CurrentCamera.enabled = true;
            }
        }

        public override void Deactivate()
        {
            // Both the GameObject and the Camera component are switched off; Activate switches
            // both back on.
            if (null != CurrentCamera)
            {
                CurrentCamera.gameObject.SetActive(false);
                CurrentCamera.enabled = false;
            }
        }

        public override void PlayStateChanged(PlayStateTypes prevState, PlayStateTypes newState)
        {
        }
    }
}
