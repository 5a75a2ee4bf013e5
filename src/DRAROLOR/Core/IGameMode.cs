namespace com.lordazo.DRAROLOR.Core
{
	/// <summary>
	/// A game mode: a set of managers keyed by name, plus its pre-init step.
	/// </summary>
	public interface IGameMode
	{
		void AddManager(string key, IGameModeManager manager);
		void ReplaceManager(string key, IGameModeManager manager);
		void RemoveManager(string key);
		IGameModeManager GetManager(string key);
		bool HasManager(string key);

		void PreInitMode();
	}
}
