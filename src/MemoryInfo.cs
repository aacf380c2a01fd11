/*
 * One row of the memory table: chapter decides when it unlocks, and type and parameter3 decide
 * what a replay loads.
 */
using UnityEngine;

public class MemoryInfo
{
    public int uid = 0;

    public int chapter = 0;

    public string key;

    public string description;

    public string type;

    public int parameter1 = 0;

    public int parameter2 = 0;

    public string parameter3;

    public bool unlock = false;

}
