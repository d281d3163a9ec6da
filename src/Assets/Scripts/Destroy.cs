/*
 * Destroys its own GameObject `time` seconds after Start; the default is one second.
 */
using UnityEngine;

public class Destroy : MonoBehaviour {

	public float time = 1f;

	void Start () {
		Destroy (gameObject, time);
	}
	void Update () {
	
	}
}
