/*
 * Button handler that loads the scene named Main Test.
 */
using UnityEngine;

public class BackToMain : MonoBehaviour
{
  public void OnBackToMain()
  {
    Application.LoadLevel("Main Test");
  }
}
