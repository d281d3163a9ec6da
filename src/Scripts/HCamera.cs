using UnityEngine;

public class HCamera : MonoBehaviour {
	public static float  Scale = 1;
	public static float  DefaultSize = 4; // orthographicSize と同じ

	// Update is called once per frame
	void Update () {
		GetComponent<Camera>().orthographicSize = DefaultSize * Scale;
	}

	public void SetCameraSize(float a_fSize) {
		Scale = a_fSize / DefaultSize;
	}
}
