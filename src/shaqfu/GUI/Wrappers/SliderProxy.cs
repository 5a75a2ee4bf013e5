/*
 * Eases an Image's fill amount toward a target value each frame, with an optional delay before it
 * moves. SetValue sets the target and the delay, and Update must run every frame to move the fill.
 * SetValueInstant sets both the value and the fill at once.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace com.lordazo.shaqfu.GUI.Wrappers
{
	public class SliderProxy
	{
		public Image slider;

		public float currentValue { get; private set; }
		public float targetValue { get; private set; }

		public float ChangeSpeed { get; set; }

		private float delay;

		public SliderProxy(Image slider, float changeSpeed)
		{
			this.slider = slider;
			this.ChangeSpeed = changeSpeed;
		}

		public void SetValueInstant(float value)
		{
			if (float.IsNaN(value))
				return;

			targetValue = value;

			currentValue = value;
			slider.fillAmount = currentValue;
		}

		public void SetValue(float value, float newDelay = 0)
		{
			if (float.IsNaN(value))
				return;

			// A target within 0.001 of the current one is ignored, so repeated calls don't keep
			// resetting the delay.
			if (Math.Abs(this.targetValue - value) < 0.001)
				return;

			targetValue = value;

			this.delay = newDelay;
		}

		public void Update()
		{
			if (delay > 0)
			{
				delay -= Time.deltaTime;
				return;
			}

			// Lerp factor is deltaTime times speed, e.g. at 60 fps and speed 6 each frame closes
			// 10% of the gap; a factor above 1 is clamped to reach the target.
			var coef = Time.deltaTime * ChangeSpeed;
			
			currentValue = Mathf.Lerp(currentValue, targetValue, coef);

			slider.fillAmount = currentValue;
        }
	}
}
