/*
 * Spins its object about its local z axis by speed degrees per second.
 */
using UnityEngine;


public class RotateObject : MonoBehaviour 
{
	
	public float speed = -300.0f;

	private void Update () 
	{
		transform.Rotate(Vector3.forward * Time.deltaTime * speed);
	}
}
