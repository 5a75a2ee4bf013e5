namespace com.lordazo.DRAROLOR.Core
{
	/// <summary>
	/// A manager owned by a game mode, driven through the mode's life cycle.
	/// </summary>
	public interface IGameModeManager
	{
		void PreInit();
		void Init();
		void Activate();
		void PreDeactivate();
		void Deactivate();
		void PlayStateChanged(PlayStateTypes prevState, PlayStateTypes newState);
	}
}
