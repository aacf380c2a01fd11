/*
 * Makes sure an object named Main Data Controller exists. If the scene has none, Awake
 * instantiates the loading screen prefab from Resources and searches again. mainDataObj stays null
 * if it is still not found.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingController : MonoBehaviour {

    public GameObject mainDataObj;

    private void Awake() {
        mainDataObj = GameObject.Find("Main Data Controller");
        if (mainDataObj == null) {
            Debug.Log("Not found Main Data Controller");
            GameObject tem = Instantiate(Resources.Load("Prefabs/Loading Screen Landscape Canvas", typeof(GameObject))) as GameObject;
            if (tem != null) {
                Debug.Log("Resources load OK" + tem.name);
                tem.name = "Loading Screen Landscape Canvas";
                mainDataObj = GameObject.Find("Main Data Controller");
            }

        }
        else {
            Debug.Log("mainDataObj = " + mainDataObj.name);
        }
    }
}
