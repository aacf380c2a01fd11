/*
 * Per-icon data carried on each icon object: group, id, editable description and last committed
 * description.
 */
using UnityEngine;

public class IconInfo : MonoBehaviour
{
    public int group;
    public int id;
    public string description;
    public string oldDescription;
}
