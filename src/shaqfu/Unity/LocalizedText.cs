using UnityEngine;
using UnityEngine.UI;

using com.lordazo.shaqfu.Core;

namespace com.lordazo.shaqfu.Unity
{
	/// <summary>
	/// Fills the Text on the same object from a localisation template such as "{LVL_STAGE} 3" and
	/// fills it again whenever the language changes.
	/// </summary>
	public class LocalizedText : MonoBehaviour
	{
		[SerializeField]
		private string _key;

		public string Key
		{
			get { return _key; }
			set { _key = value; }
		}

		public void SetKey(string key)
		{
			Key = key;
			SetText();
		}

		public void SetText()
		{
			GetComponent<Text>().text = Localization.Substitute(Key);
		}

		public void OnEnable()
		{
			Localization.OnChangeLanguage += OnChangeLanguage;
			OnChangeLanguage();
		}

		public void OnDisable()
		{
			Localization.OnChangeLanguage -= OnChangeLanguage;
		}

		/// <summary>
		/// A text without a key keeps what it shows.
		/// </summary>
		private void OnChangeLanguage()
		{
			if (!string.IsNullOrEmpty(Key))
			{
				SetText();
			}
		}
	}
}
