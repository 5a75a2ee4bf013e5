/*
 * Copies the inspector TimeScale into the global Time.timeScale every frame.
 */
using UnityEngine;

public class TestTimeScaler : MonoBehaviour {
	public float TimeScale = 1;

	private void Update() {
		Time.timeScale = TimeScale;
	}
}
