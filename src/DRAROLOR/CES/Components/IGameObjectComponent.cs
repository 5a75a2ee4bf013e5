using UnityEngine;

namespace com.lordazo.DRAROLOR.CES.Components
{
	/// <summary>
	/// A component that is handed the GameObject of its entity.
	/// </summary>
	public interface IGameObjectComponent
	{
		GameObject GameObject { get; set; }
	}
}
