using UnityEngine.EventSystems;
using UnityEngine;

namespace com.lordazo.DRAROLOR.Core
{
    public class GMHUDManager : GMManager
    {
        /// <summary>
        /// Reference to the current game mode.
        /// </summary>
        protected GameMode gameMode;

        /// <summary>
        /// Sets the HUD as active or inactive for all event calls!
        /// </summary>
        public bool IsActive = false;

        public GMHUDManager(GameMode pGameMode) : base(pGameMode) { gameMode = pGameMode; }

        public override void Init()
        {
        }

        public override void PreInit()
        {
        }

        public override void Activate()
        {
            IsActive = true;
        }

        public override void PreDeactivate()
        {
            IsActive = false;
        }

        public override void Deactivate()
        {
        }

        /// <summary>
        /// Not an IUpdateable member; GameMode calls it directly from its own LateUpdate.
        /// </summary>
        public void LateUpdate()
        {
        }

        public override void PlayStateChanged(PlayStateTypes prevState, PlayStateTypes newState)
        {
        }

        /// <summary>
        /// Gets invoked when a drop event should fire off when a mouse over occurs.
        /// </summary>
        /// <param name="baseEvent">The event that called into this method.</param>
        /// <param name="source">The original event object</param>
        public void DropMouseOver(BaseEventData baseEvent, GameObject source)
        {
        }

        /// <summary>
        /// Gets invoked when a drop event should fire off when a mouse out occurs.
        /// </summary>
        /// <param name="baseEvent">The event that called into this method.</param>
        /// <param name="source">The original event object</param>
        public void DropMouseOut(BaseEventData baseEvent, GameObject source)
        {
        }

        /// <summary>
        /// Gives the itemVisuals/animations/components, etc. a chance to subscribe to events or do any initial loading
        /// </summary>
        /// <param name="hudId"></param>
        public virtual void OnMouseOver(string hudId)
        {
        }

        /// <summary>
        /// Gives the itemVisuals/animations/components, etc. a chance to unsubscribe to events or do any cleanup
        /// </summary>
        /// <param name="hudId">The name of the current object that the mouse down the hud... form name.visual name, for example: anim_AchieveScreen.btnCloseAchievements</param>
        public virtual void OnMouseOut(string hudId)
        {
        }
    }
}
