using System;
using UnityEngine;

[Serializable]
public class WearTypeInfo
{
    public int typeId;
    public string typeName;
    public string parameter;
    /// <summary>
    /// Only types with this flag set reach the category scroller, through the controller's unlock
    /// list.
    /// </summary>
    public bool unlocked;
    /// <summary>
    /// 穿著類型資訊
    /// </summary>
    /// <param name="typeId">type id</param>
    /// <param name="typeName">type name</param>
    /// <param name="parmeter">live2d parameter</param>
    /// <param name="flag">是否解鎖</param>
    public WearTypeInfo(int typeId, string typeName, string parmeter, bool flag)
    {
        this.typeId = typeId;
        this.typeName = typeName;
        this.parameter = parmeter;
        this.unlocked = flag;
    }
}
