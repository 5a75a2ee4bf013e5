/*
 * Passes the mode's lifecycle and frame calls through to the EntityWorld it wraps. Because it
 * implements IUpdateable, FlowGameMode puts it in its update list, so the world's Update and
 * LateUpdate run each frame from the mode's own tick, while Activate and Deactivate enable and
 * disable the world. Every call is skipped when no world was given.
 */
using com.lordazo.DRAROLOR.CES.Core;


namespace com.lordazo.DRAROLOR.Core
{
    /// <summary>
    /// Responsible only for updating the intrinsic ECS world.
    /// </summary>
    public class GMEntityWorld : GMManager, IUpdateable
    {
        public EntityWorld EntityWorld { get; protected set; }

        public GMEntityWorld ( GameMode pGameMode, EntityWorld entityWorld ) : base ( pGameMode )
        {
            EntityWorld = entityWorld;
        }
  
        public override void Init()
        {
        }

        public override void PreInit()
        {
        }

        public override void PreDeactivate()
        {
        }

        public override void Activate()
        {
            if (EntityWorld == null) {
                return;
            }
            EntityWorld.Enable();
        }

        public override void Deactivate()
        {
            if (EntityWorld == null) {
                return;
            }
            EntityWorld.Disable();
        }

        public override void PlayStateChanged(PlayStateTypes prevState, PlayStateTypes newState)
        {
            if (EntityWorld == null) {
                return;
            }
            // Play-state changes reach the world here, after GameMode routes them to every
            // manager.
            EntityWorld.PlayStateChanged(prevState, newState);
        }

        public void Update()
        {
            if (EntityWorld == null) {
                return;
            }
            EntityWorld.Update();
        }

        public void LateUpdate()
        {
            if (EntityWorld == null)
            {
                return;
            }
            EntityWorld.LateUpdate();
        }
    }
}
