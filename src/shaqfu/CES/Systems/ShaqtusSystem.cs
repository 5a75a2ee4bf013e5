/*
 * Switches the session HUD avatar when the "Shaqtus" mod is active on a player entity. On the
 * frame the mod starts, the avatar index is set to 1. Once the mod is no longer active but is
 * reported finished or interrupted, the avatar returns to 0 and the alert icon is cleared. The
 * per-frame duration step is empty. Begin must run before ProcessEntity, because ProcessEntity
 * reads the ModComponent list that Begin caches.
 */
using System;
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.CES.Systems;
using com.lordazo.DRAROLOR.Utils.Collections;
using com.lordazo.shaqfu.CES.Components;
using com.lordazo.shaqfu.CES.Components.Mods;
using com.lordazo.shaqfu.Core;
using com.lordazo.shaqfu.Model;
using UnityEngine;


namespace com.lordazo.shaqfu.CES.Systems
{
    public class ShaqtusSystem : PlayerSystem
    {
        protected EventedList<ModComponent> modComponents;
        protected EventedList<ModInventoryComponent> modInventoryComponents;
        protected EventedList<GameObjectComponent> goComponents;
        
        /// <summary>
        /// Passes InputComponent and ModComponent to the base constructor as this system's
        /// component types.
        /// </summary>
        public ShaqtusSystem() : base(typeof(InputComponent), typeof(ModComponent))
        {
        }

        public ShaqtusSystem(params Type[] types) : base(types)
        {
        }

        protected override void Begin()
        {
            base.Begin();
            modComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ModComponent>();
            modInventoryComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ModInventoryComponent>();
            goComponents = entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
        }

        public override void ProcessEntity(int entityIndex)
        {
            // A negative index means "Shaqtus" is not active, which leads to the finished or
            // interrupted check.
            int iModIndex = modComponents[entityIndex].IsActiveAndGetIndex("Shaqtus");
            
            if (iModIndex >= 0)
            { 
                // ProcessStarted runs only on the mod's start frame; ProcessDuration still runs on
                // every active frame.
                if (modComponents[entityIndex].CurrentModifiers.InnerList[iModIndex].IsStarted())
                {
                    ProcessStarted(entityIndex);
                }

                ProcessDuration(entityIndex);
            }
            else
            {
                int iFinishedIndex = modComponents[entityIndex].IsFinishedAndGetIndex("Shaqtus");
                int iInterruptedIndex = modComponents[entityIndex].IsInterruptedAndGetIndex("Shaqtus");

                // Either state is enough to restore the HUD.
                if (iFinishedIndex >= 0 || iInterruptedIndex >= 0)
                {
                    ProcessFinish(entityIndex);
                }
            }
        }

        private void ProcessStarted(int entityIndex)
        {
            SessionHUDManager sessionHud = ShaqFuGame.Instance.SessionHud;
            sessionHud.AvatarIndex = 1;
        }

        private void ProcessDuration(int entityIndex)
        {

        }
        

        private void ProcessFinish(int entityIndex)
        {
            SessionHUDManager sessionHud = ShaqFuGame.Instance.SessionHud;
            sessionHud.AvatarIndex = 0;
            // Also clears the alert icon, which ShaqDieselSystem sets while its own mod runs.
            sessionHud.IconAlertIndex = 0;
        }
    

    }
}
