using UnityEngine;

/// <summary>
/// This component has no state or behaviour; Start and Update are empty.
/// </summary>
public class CsvABLoader : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
