/*
 * Fits the camera viewport to a fixed aspect ratio by adding side or top-and-bottom bars.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof (Camera))]
public class RatioClip : MonoBehaviour {
	public int width = 16;
	public int height = 9;

	public void Awake () {
		Update();
	}

	public void Update () {
		// 場面の幅と高さを取得
		var windowAspect = Screen.width * height - Screen.height * width;
		if (windowAspect > 0) {
			// 場面の幅が広い場合は余白を作る
			float widthRate = width / (height * 1f);
			var demiX = (1.0f - (float)Screen.height * widthRate / Screen.width) / 2;
			GetComponent<Camera>().rect = new Rect(demiX, 0, 1 - 2 * demiX, 1);
		} else if (windowAspect < 0) {
			// 場面の高さが広い場合は余白を作る
			float heightRate = height / (width * 1f);
			var demiY = (1.0f - (float)Screen.width * heightRate / Screen.height) / 2;
			GetComponent<Camera>().rect = new Rect(0, demiY, 1, 1 - 2 * demiY);
		} else {        // 場面と同じアスペクト比の場合
			GetComponent<Camera>().rect = new Rect(0, 0, 1, 1);
		}
	}
}
