/*
 * Runs the menu as a game mode and can hand off to a level load. InitMode creates the menu HUD and
 * camera managers only when none are set, then calls the base. When DirtyLevelInfo is set,
 * Activate shows the loading screen for that level's scene. Each Update then waits until
 * LevelManager is idle before starting the load.
 */
namespace com.lordazo.shaqfu.Core {
    using com.lordazo.DRAROLOR.Core;
    using UnityEngine;

    public class MenuLoadLevelInfo {
        public int LevelIndex;
        public int ChapterIndex;
        public int ZoneIndex;

        public MenuLoadLevelInfo(int levelIndex, int chapterIndex, int zoneIndex = -1) {
            this.LevelIndex = levelIndex;
            this.ChapterIndex = chapterIndex;
            this.ZoneIndex = zoneIndex;
        }
    }

    public class MenuGameMode : GameMode {
        public MenuLoadLevelInfo DirtyLevelInfo;

        public MenuGameMode(string modeName) : base(modeName) {
        }

        public bool ShowCredits { get; set; }

        public override void InitMode() {
            if (this.HUDManager == null) {
                this.HUDManager = new MenuHUDManager(this);
            }
            if (this.CameraManager == null) {
                this.CameraManager = new MenuCameraManager(this, SFConstants.MAIN_MENU_CAMERA);
            }

            base.InitMode();
        }

        public override void Activate() {
            base.Activate();
            if (this.DirtyLevelInfo != null) {
                (this.HUDManager as MenuHUDManager).ShowLoadingScreen(ShaqFuGame.Instance.LevelDatas[this.DirtyLevelInfo.LevelIndex].SceneName);
            }

            // On every activation, switches the music to the "menuTheme" config entry and the
            // mixer to the Menu snapshot.
            Managers.AudioManager.Instance.SetMainTheme(ShaqFuGame.Instance.GetConfigString("menuTheme"));
            Managers.AudioManager.Instance.TransitionToSnapshots(SFConstants.AUDIO_MIXER_SNAPSHOT_MENU, 0);
        }

        public override void Update() {
            base.Update();

            if (this.DirtyLevelInfo != null && !Managers.LevelManager.Instance.IsLoading) {
                Managers.LevelManager.Instance.LoadLevel(this.DirtyLevelInfo.LevelIndex, this.DirtyLevelInfo.ChapterIndex, this.DirtyLevelInfo.ZoneIndex);
                // Clearing the field after the call makes the load start only once. A ZoneIndex of
                // -1 comes from the constructor's default.
                this.DirtyLevelInfo = null;
            }
        }
    }
}
