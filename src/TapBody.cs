/*
 * Passes this object's partsName to the tap background controller when clicked.
 */
using UnityEngine;

public class TapBody : MonoBehaviour {
	public OWMainGame.GameUiController gameUiController;
	public TapBGController tapBGController;
	public string partsName;

	void Start () {
	}

	void Update () {
	}

	void OnMouseDown(){
		tapBGController.SetTapBody (partsName);
	}
}
