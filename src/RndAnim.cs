/*
 * Every period seconds, sets the named Animator integer to a random value from minValue to
 * maxValue, with both ends included.
 */
using UnityEngine;

public class RndAnim : MonoBehaviour {
	public string intName;
	public float period;
	public int minValue;
	public int maxValue;
	public Range[] ranges;
	private float _timer = 0.0f;

	[System.Serializable]
	public struct Range {
		public int min, max;
	}

	public void Update () {
		_timer -= Time.deltaTime;
		if (_timer <= 0) {
			_timer = period;
			GetComponent<Animator>().SetInteger(intName, Random.Range(minValue, (maxValue + 1)));
		}
	}
}
