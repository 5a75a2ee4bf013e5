using UnityEngine;

namespace com.lordazo.shaqfu.Managers
{
	/// <summary>
	/// The title screen object; LevelManager keeps it across the switch to the empty scene.
	/// </summary>
	public class TitleScreen : MonoBehaviour
	{
		public static TitleScreen Instance { get; private set; }

		public void Awake()
		{
			Instance = this;
		}
	}
}
