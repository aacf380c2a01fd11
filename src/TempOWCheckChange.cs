/*
 * Empty OWCheckChange receiver, so a SendMessage of that name to this object finds a handler.
 */
using UnityEngine;

public class TempOWCheckChange : MonoBehaviour
{
    void OWCheckChange()
    {
    }
}
