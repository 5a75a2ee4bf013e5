/*
 * Shows a confirmation popup with a caption and text and reports the answer through one of two
 * callbacks: a bool for confirm or discard, or an int for OnResult. Hiding clears both callbacks
 * at once, then _Hide waits for the animator's hide state to finish before calling them, so a
 * second press during the animation does nothing.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using com.lordazo.DRAROLOR.RIS;

namespace com.lordazo.shaqfu.GUI
{
	/// <summary>
	/// Окно подтверждения
	/// </summary>
	public class ConfirmViewController : BaseViewController
	{
		public Text CaptionLabel;
		public Text TextLabel;

		private Action<bool> _callbackBool;
		private Action<int> _callbackInt;

		public virtual void Show(string caption, string text, Action<bool> callback)
		{
			// A null callback returns without showing the popup.
			if (null == callback)
			{
				return;
			}

			_callbackBool = callback;

			Show (caption, text);
		}

		public virtual void Show(string caption, string text, Action<int> callback)
		{
			if (null == callback)
			{
				return;
			}

			_callbackInt = callback;

			Show (caption, text);
		}

		protected virtual void Show(string caption, string text)
		{
			if (this.CaptionLabel != null)
			{
				this.CaptionLabel.text = caption;
			}
			if (this.TextLabel != null)
			{
				this.TextLabel.text = text;
			}

			Show ();


			OnPopup ();
		}

		public override void InputUpdate ()
		{
			if(Input.GetKeyDown(KeyCode.Escape) || InputManager.Instance.IsInputFromGamepad && Input.GetButtonDown("B Button"))
			{
				// Both calls run so that either callback form receives 0, which the bool form gets
				// as false. The first _Hide clears both callbacks, so only one hide runs.
				OnDiscard();
				OnResult (0);
			}

			if (InputManager.Instance.IsInputFromGamepad && Input.GetButtonDown ("A Button"))
			{
				OnConfirm ();
			}
		}

		public virtual void OnConfirm()
		{
			if (_callbackBool != null)
			{
				StartCoroutine (_Hide (1));
			}
		}

		public virtual void OnDiscard()
		{
			if (_callbackBool != null)
			{
				StartCoroutine (_Hide (0));
			}
		}

		public virtual void OnResult(int value)
		{
			if (_callbackInt != null)
			{
				StartCoroutine (_Hide (value));
			}
		}

		private IEnumerator _Hide(int result)
		{
			RemoveFromActiveViewController ();

			OnClick (result == 1 ? 1 : 2);

			var tempInt = _callbackInt;
			_callbackInt = null;

			var tempBool = _callbackBool;
			_callbackBool = null;

			GetComponent<Animator> ().SetBool ("Show", false);

			// Waits at least one frame, then keeps waiting until the layer 0 state's
			// normalizedTime reaches 1.
			do 
			{
				yield return null;
			} while (GetComponent<Animator> ().GetCurrentAnimatorStateInfo (0).normalizedTime < 1) ;

			Hide ();

			if (null != tempBool)
			{
				tempBool (result > 0);
			}
			if (null != tempInt)
			{
				tempInt (result);
			}
		}
	}
}
