using UnityEngine;

namespace com.lordazo.shaqfu.GUI
{
	/// <summary>
	/// Cheat управление
	/// </summary>
	public class CheatControl : MonoBehaviour
	{
		/// <summary>
		/// Does nothing; there is no cheat behaviour to run.
		/// </summary>
		public void ApplyCheat(int index)
		{
		}
	}
}
