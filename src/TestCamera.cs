/*
 * Exposes two curves, named for Y and Z position, for inspector editing.
 */
using UnityEngine;

public class TestCamera : MonoBehaviour {
	public AnimationCurve PositionY;
	public AnimationCurve PositionZ;
}
