/*
 * Plain data holders; MiniIconInfo is the id and description record written per icon.
 */
using System.Collections.Generic;
using UnityEngine;

public class IconInfoList
{
    public List<IconInfo> infos = new List<IconInfo>();
}

public class MiniIconInfo
{
    public int id;
    public string description;
}
