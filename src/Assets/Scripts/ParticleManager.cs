/*
 * Cycles through a list of particle prefabs for preview. Start spawns the first one, and Pre and
 * Next step Index down or up within the array bounds, spawning the newly selected prefab each
 * time. Each spawn appears at the Position object, uses the prefab's own rotation and is destroyed
 * after four seconds.
 */
using System;
using UnityEngine;

public class ParticleManager : MonoBehaviour
{
		public GameObject[] Particles;
		public GameObject Position;
		/// <summary>
		/// Starts at 0, matching the prefab that Start plays.
		/// </summary>
		private int Index;
		
		// Use this for initialization
		void Start ()
		{
				PlayParticle (0);
		}
	
		// Update is called once per frame
		void Update ()
		{
	
		}

		public void Pre ()
		{

				if (Index > 0) {
						Index--;
						PlayParticle (Index);
				}
		}

		public void Next ()
		{

				if (Index < Particles.Length - 1) {
						Index++;
						PlayParticle (Index);
				}
		}

		private void PlayParticle (int a_nIndex)
		{
				// Prefabs 3, 7 and 8 spawn 3 units above Position; all others spawn at it.
				if (a_nIndex == 3 || a_nIndex == 7 || a_nIndex == 8) { 
						GameObject gm = Instantiate (Particles [a_nIndex], new Vector3 (Position.transform.position.x, Position.transform.position.y + 3f, Position.transform.position.z), Particles [a_nIndex].transform.rotation) as GameObject;
						Destroy (gm, 4f);
				} else {
						GameObject gm = Instantiate (Particles [a_nIndex], Position.transform.position, Particles [a_nIndex].transform.rotation) as GameObject;
						Destroy (gm, 4f);
				}

				Debug.Log ("PlayParticle");
		}

}
