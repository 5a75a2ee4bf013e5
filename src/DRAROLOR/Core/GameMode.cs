/*
 * Adds to FlowGameMode typed access to its HUD, entity-world and camera managers under fixed keys,
 * and links the mode to the game's play state. Once activated, it subscribes to the current
 * GameState's play-state event, so changes reach every manager. Deactivating saves the game state
 * if the mode was active, then unsubscribes. Each frame the base ticks the updateable managers and
 * then UpdatePlayState runs; LateUpdate also calls the HUD manager, which is not IUpdateable.
 */
using System;
using com.lordazo.DRAROLOR.Utils.Actions.GameMode;
using com.lordazo.DRAROLOR.Utils.Extensions;
using com.lordazo.DRAROLOR.Utils.States;
using com.lordazo.DRAROLOR.RMS;
using com.lordazo.DRAROLOR.CES.Core;

namespace com.lordazo.DRAROLOR.Core
{
    [Serializable]
    public class GameMode : FlowGameMode
    {
        protected const string HUDManagerKey = "HudManager";
        protected const string EWManagerKey = "EWManager";
        protected const string InputManagerKey = "InputManager";
        protected const string CameraManagerKey = "CameraManager";

        protected TriggerManagersAction activateManagersAction;
        protected TriggerManagersAction deactivateManagersAction;

        public GameMode(string modeName):base(modeName)
        {
            activateManagersAction = new TriggerManagersAction(this, true);
            deactivateManagersAction = new TriggerManagersAction(this, false);
        }

        #region Managers accessors

        public GMHUDManager HUDManager
        {
            // The as-cast yields null both when no manager has this key and when it holds another
            // type; assigning null removes the current manager.
            get { return GetManager(GameMode.HUDManagerKey) as GMHUDManager; }
            set { ReplaceManager(GameMode.HUDManagerKey, value); }
        }

        public GMEntityWorld EntityWorldManager
        {
            get { return GetManager(GameMode.EWManagerKey) as GMEntityWorld; }
            set { ReplaceManager(GameMode.EWManagerKey, value); }
        }

        public GMCameraManager CameraManager 
        {
            get { return GetManager(GameMode.CameraManagerKey) as GMCameraManager; }
            set { ReplaceManager(GameMode.CameraManagerKey, value); }
        }

        /// <summary>
        /// There is only ever one entityWorld
        /// </summary>
        public EntityWorld EntityWorld
        {
            get
            {
                // Null when the mode has no entity-world manager.
                return EntityWorldManager == null ? null : EntityWorldManager.EntityWorld;
            }
        }

        #endregion

        protected void SubscribeGameStateEvents()
        {
            // Removing before adding keeps exactly one subscription, however many times the mode
            // activates.
            Game.Instance.CurrentGameState.OnPlayStateChanged -= HandleOnPlayStateChanged;
            Game.Instance.CurrentGameState.OnPlayStateChanged += HandleOnPlayStateChanged;
        }

        protected void UnsubscribeGameStateEvents()
        {
            Game.Instance.CurrentGameState.OnPlayStateChanged -= HandleOnPlayStateChanged;
        }

        public override void Deactivate()
        {
            // Saves only a mode that was active, before unsubscribing and running the base
            // deactivation.
            if (Status == StateStatusEnum.Activated) {
                SaveMode();
            }

            UnsubscribeGameStateEvents();
            base.Deactivate();
        }

        protected override void StateActivated()
        {
            base.StateActivated();
            SubscribeGameStateEvents();
        }

        public override void SaveMode()
        {
            // Both save methods write the game's shared GameState, so every GameMode saves the
            // same data.
            if(Game.Instance.CurrentGameState != null)
            {
                Game.Instance.CurrentGameState.SaveState();
            }
        }

        public override void SaveModeToSave(SaveData s)
        {
            if (Game.Instance.CurrentGameState != null)
            {
                Game.Instance.CurrentGameState.SaveStateToSave(s);
            }
        }

        #region IUpdateable Members

            public override void Update()
            {
                base.Update();
                UpdatePlayState();
            }

            public override void LateUpdate()
            {
                base.LateUpdate();
                if (HUDManager != null)
                {
                    HUDManager.LateUpdate();
                }
            }
        #endregion
    
        public virtual void UpdatePlayState()
        {
        }

        /// <summary>
        /// Gizmos are drawn only through the entity world.
        /// </summary>
        public override void OnDrawGizmos()
        {
            if (EntityWorld != null) {
                EntityWorld.OnDrawGizmos();
            }
        }
    
        /// <summary>
        /// Every entity counts as visible by default; subclasses can override this to hide entities
        /// by index.
        /// </summary>
        public virtual bool IsEntityVisible(int index)
        {
            return true;
        }
    }
}
