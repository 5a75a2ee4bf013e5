/*
 * A game-mode state that owns a set of named managers and drives them through the state's
 * lifecycle. Managers are held in a dictionary by key, and those that also implement IUpdateable
 * are kept in a second list that Update and LateUpdate walk each frame. The FlowState hooks fan
 * out to the managers: activation calls Activate on each, queuing deactivation calls
 * PreDeactivate, and finished deactivation calls Deactivate. Add, replace and remove keep both
 * collections in step, so a manager removed by key also stops receiving updates.
 */
using System;
using System.Collections.Generic;
using com.lordazo.DRAROLOR.Utils.States;
using com.lordazo.DRAROLOR.RMS;
using com.lordazo.DRAROLOR.Utils.Extensions;
using com.lordazo.shaqfu.CES.Components.Mods;

namespace com.lordazo.DRAROLOR.Core
{
    [Serializable]
    public class FlowGameMode : FlowState, IGameMode
    {
        /// <summary>
        /// True until the state has finished activating once; Clear sets it back to true.
        /// </summary>
        protected bool IsFirstActivation;
        protected Dictionary<string, IGameModeManager> managers;
        protected List <IUpdateable> updateableManagers;

        public bool WasCleared { get; protected set; }

        public FlowGameMode(string name)
            : base(name)
        {
            IsFirstActivation = true;

            this.managers = new Dictionary<string, IGameModeManager>();
            this.updateableManagers = new List<IUpdateable>();
        }

#region IGameMode Members

            /// <summary>
            /// Ignores a null manager and a key already in use, so the first manager added under a
            /// key stays until it is removed or replaced.
            /// </summary>
            public void AddManager(string key, IGameModeManager manager)
            {
                if (manager == null) {
                    return;
                }

                if (HasManager(key)) {
                    return;
                }

                managers.Add(key, manager);
                IUpdateable updateableManager = manager as IUpdateable;
                if (updateableManager == null) {
                    return;
                }

                // Updateable managers are ticked in the order they were added.
                updateableManagers.Add(updateableManager);
            }

            /// <summary>
            /// Passing null removes any existing manager under the key and then adds nothing, which
            /// leaves the key empty.
            /// </summary>
            public void ReplaceManager(string key, IGameModeManager manager)
            {
                if (HasManager(key)) {
                    RemoveManager(key);
                }

                AddManager(key, manager);
            }

            public void RemoveManager(string key)
            {
                if (!HasManager(key)) {
                    return;
                }

                // The manager is read before its dictionary entry goes, because after removal the
                // lookup would return null.
                IUpdateable updateableManager = GetManager(key) as IUpdateable;

                managers.Remove(key);

                if (updateableManager != null) {
                    updateableManagers.Remove(updateableManager);
                }
            }

            public IGameModeManager GetManager(string key)
            {
                return HasManager(key) ? managers[key] : null;
            }

            public bool HasManager(string key)
            {
                return managers.ContainsKey(key);
            }


        #endregion

        #region IUpdateable Members

            public virtual void Update()
            {
                for (int index = 0; index < updateableManagers.Count; index++) {
                    updateableManagers[index].Update();
                }
            }

            public virtual void LateUpdate()
            {
                for (int index = 0; index < updateableManagers.Count; index++) {
                    updateableManagers[index].LateUpdate();
                }
            }

        #endregion
    
        #region State machine 

            public virtual void PreInitMode()
            {
                foreach (KeyValuePair<string, IGameModeManager> kvp in managers) {
                    kvp.Value.PreInit();
                }
            }

            public virtual void InitMode()
            {
                // A fresh init clears the flag that Clear sets.
                WasCleared = false;
                foreach (KeyValuePair<string, IGameModeManager> kvp in managers)
                {
                    kvp.Value.Init();
                }
            }

            public virtual void SaveMode()
            {
            }

            public virtual void SaveModeToSave(SaveData save)
            {
            }

            /// <summary>
            /// Marks the mode deactivated by setting Status directly, without calling any manager's
            /// Deactivate, and flags it for a fresh first activation.
            /// </summary>
            public virtual void Clear()
            {
                Status = StateStatusEnum.Deactivated;
                IsFirstActivation = true;
                WasCleared = true;
            }

            public virtual void OnDrawGizmos()
            {
            }

        #endregion

        public void ActivateManagers()
        {
            foreach (KeyValuePair<string, IGameModeManager> kvp in managers) {
                kvp.Value.Activate();
            }
        }

        public void DeactivateManagers()
        {
            foreach (KeyValuePair<string, IGameModeManager> kvp in managers) {
                kvp.Value.Deactivate();
            }
        }

        protected override void AddActivateActions()
        {
            base.AddActivateActions();
            ActivateManagers();
        }

        protected override void AddDeactivateActions()
        {
            base.AddDeactivateActions();
            foreach (KeyValuePair<string, IGameModeManager> kvp in managers) {
                kvp.Value.PreDeactivate();
            }
        }

        protected override void StateDeactivated()
        {
            base.StateDeactivated();
            DeactivateManagers();
        }

        protected override void StateActivated()
        {
            base.StateActivated();
            IsFirstActivation = false;
        }

        /// <summary>
        /// Forwards a play-state change to every manager; GameMode hooks this to the game state's
        /// change event.
        /// </summary>
        protected virtual void HandleOnPlayStateChanged(PlayStateTypes prevState, PlayStateTypes newState)
        {
            foreach (KeyValuePair<string, IGameModeManager> kvp in managers) {
                kvp.Value.PlayStateChanged(prevState, newState);
            }
        }
    }
}
