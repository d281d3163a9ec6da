/*
 * Spins the object about its local Z axis at fRotateSpeed degrees per second while bRotate is
 * true, and holds its angle when false.
 */
using UnityEngine;

public class HRotateAnimation : MonoBehaviour {

	public bool bRotate = false;
	public float fRotateSpeed = 180.0f;
	private float m_fDegreeCur = 0f;

	void Update()
	{
		if(!bRotate)
			return;

		m_fDegreeCur += Time.deltaTime * fRotateSpeed;

		Quaternion cAngle = new Quaternion();
		// Replaces the whole local rotation, so any local X or Y tilt is reset to zero each frame.
		cAngle.eulerAngles = new Vector3(0.0f,0.0f,m_fDegreeCur);
		this.transform.localRotation = cAngle;
	}
}
