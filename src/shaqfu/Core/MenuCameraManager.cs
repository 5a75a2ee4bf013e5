/*
 * A GMCameraManager subclass that adds no behavior and forwards the game mode and camera name to
 * its base.
 */
namespace com.lordazo.shaqfu.Core {
    using com.lordazo.DRAROLOR.Core;
    using UnityEngine;
    public class MenuCameraManager : GMCameraManager {
        public MenuCameraManager(com.lordazo.DRAROLOR.Core.GameMode pGameMode, string cameraName) : base(pGameMode, cameraName) {
        }
    }
}
