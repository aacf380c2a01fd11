/*
 * Plain item record. Only amount can be changed after the item is built.
 */
using UnityEngine;

public class ItemInfo
{

    public ItemInfo(int id, Enum_ItemType type, string name, string description, int amount = 1)
    {
        this.id = id;
        this.type = type;
        this.name = name;
        this.description=description;
        this.amount = amount;
    }

    public ItemInfo() {}
    public int id { get; private set; }
    public Enum_ItemType type { get; private set; }
    public string name { get; private set; }
    public string description { get; private set; }
    /// <summary>
    /// The one public setter, so stack counts can change while id, type, name and description stay
    /// fixed.
    /// </summary>
    public int amount { get; set; }

}
