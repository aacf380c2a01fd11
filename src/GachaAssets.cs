/*
 * Holds sprite arrays set in the Inspector and returns an item icon or a poetry sprite. Only the
 * three ticket types have icons; any other item type returns null. GetPoetry indexes the array
 * directly, so an out-of-range level throws.
 */
using UnityEngine;

public class GachaAssets : MonoBehaviour
{
    public Sprite[] itemIcon; //0=호감도, 1=성공확률, 2=시간단축
    public Sprite[] poetry; //0~6 단계별 운세시 나오는 시

    public Sprite GetItemIcon(Enum_ItemType _type)
    {
        switch(_type)
        {
            case Enum_ItemType.GoodFeelingPointTicket:
            {
                return itemIcon[0];
            }
            case Enum_ItemType.SuccessRateUpTicket:
            {
                return itemIcon[1];
            }
            case Enum_ItemType.ReduceTimeTicket:
            {
                return itemIcon[2];
            }
            default:
            {
                return null;
            }
        }
    }

    public Sprite GetPoetry(int _luckyLevel)
    {
        return poetry[_luckyLevel];
    }
}
