/*
 * Holds the current play state and save data; SetPlayState raises OnPlayStateChanged with the old
 * and new values, and LoadState points both this object and the shared SaveManager at the same
 * SaveData. Subclasses override the virtual members to create defaults, save, and supply entity
 * data.
 */
using com.lordazo.DRAROLOR.Core;
using com.lordazo.DRAROLOR.RMS;
using com.lordazo.shaqfu.Core;
using com.lordazo.DRAROLOR.CES.Model;

namespace com.lordazo.DRAROLOR.Core
{
	public class ProfileParam
	{
		public const string BuildVersion = "BuildVersion";
		public const string isRetina = "isRetina";
	}

	public class GameState
	{
		protected EntitiesSL profileEntitiesSL;
		protected ConfigSL profileDamageTypesSL;
		protected ConfigSL profileManningsSL;
		
		public PlayStateTypes CurrentPlayState;

		public delegate void PlayStateChangedDelegate(PlayStateTypes prevState, PlayStateTypes newState);
		public event PlayStateChangedDelegate OnPlayStateChanged;
		
		public SaveData CurrentStateData {get; set;}
				
		public virtual void CreateDefault()
		{
		}

		public virtual void LoadState(SaveData s)
		{	
			CurrentStateData = s;
			SaveManager.Instance.CurrentSave = s;
		}

		public virtual void SaveState()
		{}

		public virtual void SaveStateToSave(SaveData save)
		{
			
		}

		public virtual void ClearCurrentState()
		{
			// Removes the profile section from SaveManager's current save, which is the same
			// object as CurrentStateData after LoadState.
			SaveManager.Instance.CurrentSave.RemoveSection(SaveSections.Profile);
		}

		public void SetPlayState(PlayStateTypes newState)
		{
			// Returning early on an unchanged state means listeners only hear real transitions.
			if(CurrentPlayState == newState)
				return;
			
			PlayStateTypes prevState = CurrentPlayState;
			// The field is set before the event fires, so handlers that read CurrentPlayState
			// already see newState.
			CurrentPlayState = newState;
			
			if(OnPlayStateChanged != null)
				OnPlayStateChanged(prevState, newState);
		}

		public ConfigSL ProfileDamageTypesSL
		{ get { return profileDamageTypesSL; } }
		public ConfigSL ProfileManningsSL
		{ get { return profileManningsSL; } }

		public virtual EntitiesSL GetEntitiesSL()
		{
			return profileEntitiesSL;	
		}
	}
}
