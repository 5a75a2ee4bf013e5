using UnityEngine;

namespace com.lordazo.shaqfu.GUI
{
	/// <summary>
	/// The gamepad controls opened from the settings: a picture of the gamepad's fixed layout; back returns to the
	/// settings.
	/// </summary>
	public class GamepadViewController : BaseViewController
	{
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
			StartCoroutine(_Hide(InvokeBackEvent));
		}
	}
}
