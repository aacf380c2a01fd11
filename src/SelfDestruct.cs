/*
 * Destroys its game object selfdestruct_in seconds after Start; a value of zero turns this off.
 */
using UnityEngine;


public class SelfDestruct : MonoBehaviour 
{
	public float selfdestruct_in = 4.0f;

	private void Start () 
	{
		if (this.selfdestruct_in != 0.0f)
		{
			Destroy (this.gameObject, this.selfdestruct_in);
		}
	}
}
