/*
 * Drives an on-screen prompt for a special move. It caches the object's ContextActionContainer and
 * Animator, places the object over a world position, sets its action icon, and fires animator
 * triggers for success, failure and timeout. Clear hides the prompt and resets the outcome
 * triggers before firing Reset, so a leftover trigger cannot play the next time it is shown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.lordazo.shaqfu.GUI.Wrappers
{
	public class SpecialMoveUIProxy
	{
		public GameObject gameObject;
		public ContextActionContainer contextContainer;
		public Animator animator;

		private Dictionary<string, string> InputMapping = new Dictionary<string, string>()
		{
			{"left", "ContextAttack"},
			{"right", "ContextAttack"},
			{"up", "ContextAttack"},
			{"down", "ContextAttack"}
		};
		
		public SpecialMoveUIProxy(GameObject fromGo)
		{
			gameObject = fromGo;
			contextContainer = gameObject.GetComponent<ContextActionContainer>();
			animator = gameObject.GetComponent<Animator>();
		}

		public void Show(Vector3 newPosition)
		{
			ChangeState(true);
			UpdatePosition(newPosition);
		}

		public void UpdateIcon(string moveAction)
		{
			if (String.IsNullOrEmpty(moveAction))
				return;

			if (moveAction == "clear")
				return;

			// All four directions map to "ContextAttack"; any other key besides "clear" throws
			// KeyNotFoundException.
			var newContext = InputMapping[moveAction];

			contextContainer.SetAction(newContext);
		}
		public void UpdatePosition(Vector3 newPosition)
		{
			// The viewport point (0–1) is scaled to 1920×1080 and used as the anchored position,
			// e.g. the screen centre gives (960, 540).
			Vector2 pos = Vector2.Scale(Camera.main.WorldToViewportPoint(newPosition), new Vector2(1920, 1080));
			((RectTransform)gameObject.transform).anchoredPosition = pos;
        }

		public void ChangeState(bool isEnabled)
		{
			gameObject.SetActive(isEnabled);
		}

		public void Clear()
		{
			UpdateIcon("clear");
			ChangeState(false);

			animator.ResetTrigger("Success");
			animator.ResetTrigger("Fail");
			animator.ResetTrigger("Time");

			animator.SetTrigger("Reset");
		}

		public void SuccessHit()
		{
			animator.SetTrigger("Success");
		}

		public void TimeFail()
		{
			animator.SetTrigger("Time");
		}

		public void FailHit()
		{
			animator.SetTrigger("Fail");
		}
	}
}
