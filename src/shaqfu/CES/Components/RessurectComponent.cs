using com.lordazo.DRAROLOR.CES.Components;

namespace com.lordazo.shaqfu.CES.Components
{
	/// <summary>
	/// Restores the actors of lookupGroup when the entity becomes active; IsDirty marks that it is
	/// still to be done.
	/// </summary>
	public struct RessurectComponent : IDefaultValueComponent
	{
		public string lookupGroup;

		public bool IsDirty { get; set; }

		public void ApplyDefault(int entityIndex = -1)
		{
			IsDirty = true;
		}
	}
}
