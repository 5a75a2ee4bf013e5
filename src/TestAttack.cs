/*
 * EnableAttack arms the trigger for a set duration. The first collider to enter in that time gets
 * its parent Animator's StunTrigger fired, and the trigger disarms.
 */
using System.Collections;
using UnityEngine;

public class TestAttack : MonoBehaviour {
	public bool IsEnabled;
	public bool IsRunning;

	private void OnTriggerEnter(Collider other) {
		if (!IsEnabled)
			return;

		IsEnabled = false;
		var anim = other.gameObject.transform.GetComponentInParent<Animator>();
		anim.SetTrigger("StunTrigger");
	}

	public void EnableAttack(float duration) {
		// IsRunning stays set until the timer ends, even after a hit disarms the trigger, so the
		// attack cannot be re-armed early.
		if (IsRunning)
			return;

		IsEnabled = true;
		IsRunning = true;
		StartCoroutine(WaitAndDisable(duration));
	}

	private IEnumerator WaitAndDisable(float duration) {
		yield return new WaitForSeconds(duration);
		IsEnabled = false;
		IsRunning = false;
	}
}
