/*
 * Fills the screen from a gallery section's name, description and picture, then shows it; while it
 * has input, Escape or the B button plays the cancel sound, closes it and raises the back event.
 */
using UnityEngine;
using UnityEngine.UI;

using com.lordazo.DRAROLOR.RMS;
using com.lordazo.shaqfu.Core;

namespace com.lordazo.shaqfu.GUI
{
	/// <summary>
	/// Shows the name, description and picture of one gallery entry; back returns to the gallery.
	/// </summary>
	public class BestiaryInfoViewController : BaseViewController
	{
		public Text Name;
		public Text Description;
		public RawImage Picture;

		public void Show(Model.BestiarySection section)
		{
			Name.text = Localization.Substitute(section.Name);
			Description.text = Localization.Substitute(section.Description);
			Picture.texture = ResourceManager.LoadUnityResource("GUI/Textures/" + section.Picture, typeof(Texture)) as Texture;
			// The image takes the loaded texture's own pixel size.
			Picture.SetNativeSize();

			Show();
		}

		public override void InputUpdate()
		{
			if (Input.GetKeyDown(KeyCode.Escape) || Input.GetButtonDown("B Button"))
			{
				OnBack();
			}
		}

		public void OnBack()
		{
			OnClick(2);
			// The back event fires only after the closing animation ends and the screen is hidden.
			StartCoroutine(_Hide(
				() => {
					InvokeBackEvent();
				}
			));
		}
	}
}
