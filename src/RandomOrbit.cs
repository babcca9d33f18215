/*
 * Swings the object around the world origin on a random rotation axis and turns it each frame to
 * face ObjectToOrbit.
 */
using System;
using UnityEngine;

public class RandomOrbit : MonoBehaviour
{
	private void Start()
	{
		this._randomRotation = new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f));
		this._randomRotation = Vector3.Normalize(this._randomRotation);
	}

	private void Update()
	{
		if (this.RandomizeOrbitDistance)
		{
			// Adds between 0 and 35 to the distance on a 30 second cycle. At time 0 the cosine
			// term is 1, adding 35; at 15 s it is 0, adding nothing.
			this._orbitDistance = this.OrbitDistance + Mathf.Pow(Mathf.Cos(Time.time * Mathf.PI / 15f) * 0.5f + 0.5f, 3f) * 35f;
		}
		else
		{
			this._orbitDistance = this.OrbitDistance;
		}
		// Euler angles grow with time along the random unit vector and rotate an up vector of
		// orbit length; the position is not offset by ObjectToOrbit.
		Vector3 position = Quaternion.Euler(this._randomRotation * Time.time * this.OrbitSpeed) * (Vector3.up * this._orbitDistance);
		base.transform.position = position;
		base.transform.LookAt(this.ObjectToOrbit.transform.position);
	}

	public GameObject ObjectToOrbit;

	public float OrbitSpeed = 10f;

	public float OrbitDistance = 10f;

	public bool RandomizeOrbitDistance;

	private float _orbitDistance;

	private Vector3 _randomRotation;
}
