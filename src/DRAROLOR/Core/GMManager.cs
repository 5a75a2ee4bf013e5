/*
 * Base for the managers a GameMode holds: it keeps the owning mode in CurrentGameMode and leaves
 * every IGameModeManager hook abstract, so each subclass must implement all six, even as empty
 * bodies.
 */
namespace com.lordazo.DRAROLOR.Core
{
    public abstract class GMManager : IGameModeManager
    {
        protected GameMode CurrentGameMode;

        public GMManager(GameMode pGameMode)
        {
            CurrentGameMode = pGameMode;
        }
            

        #region IGameModeManager members

            public abstract void Init();

            public abstract void PreInit();

            public abstract void Activate();

            public abstract void Deactivate();

            public abstract void PreDeactivate();

            public abstract void PlayStateChanged(PlayStateTypes prevState, PlayStateTypes newState);

        #endregion
    }
}
