using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace com.lordazo.shaqfu.GUI
{
	/// <summary>
	/// One titled row of the gallery: its caption and its entry buttons.
	/// </summary>
	public class BestiarySection : MonoBehaviour
	{
		public Text Name;
		public List<BestiaryButton> Items;
	}
}
