using com.lordazo.DRAROLOR.CES.Model;
using com.lordazo.DRAROLOR.Core;

namespace com.lordazo.DRAROLOR.CES.Systems
{
	/// <summary>
	/// A system of the entity world: processed every frame while enabled, told about play state
	/// changes and about each entity it is interested in as it is initialized, set up, saved,
	/// deactivated and removed.
	/// </summary>
	public interface IEntitySystem
	{
		bool IsEnabled { get; set; }

		void Process();
		void Enable();
		void Disable();
		void PlayStateChanged(PlayStateTypes prevState, PlayStateTypes newState);

		void InitializeEntity(int entityIndex, EntitySL entitySL);
		void SetupEntity(int entityIndex);
		void SaveEntity(int entityIndex);
		void DeactivateEntity(int entityIndex);
		void RemoveEntity(int entityIndex);

		void OnDrawGizmos();
	}
}
