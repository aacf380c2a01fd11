/*
 * Fills one row of the reward table. It shows the title, sets the soul and guardian badges at full
 * or dimmed strength, and puts the remaining items into a fixed set of slots in list order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class RewardCell : MonoBehaviour
{
    public Text m_txtTitle;

    [Header( "currency group" )]
    public GameObject m_currencyHolder;
    public GameObject m_soul;
    public GameObject m_guardian;

    [Header( "item group" )]
    public GameObject m_itemHolder;
    public List<GameObject> m_itmeList;


    public void Refresh( string _title, List<ItemInfo> _items, CommonDelegate.GetObject<Sprite, Enum_ItemType> _getItemIcon )
    {
        m_txtTitle.text = _title;

        // currency part
        ItemInfo soul = _items.Find( ( o ) => 
            o.type == Enum_ItemType.SoulPoint
         );
        ItemInfo guardian = _items.Find( ( o ) => 
            o.type == Enum_ItemType.GuardianPoint
         );

        SetValueAlpha( m_soul, soul );
        SetValueAlpha( m_guardian, guardian );

        // items part
        List<ItemInfo> items = _items.FindAll( ( o ) => 
            o.type != Enum_ItemType.SoulPoint && 
            o.type != Enum_ItemType.GuardianPoint
        ).ToList();

        // Slots are filled in order and unused slots are hidden. Items beyond the number of slots
        // are not shown. Each slot needs an Image and children named "value" and "itemName".
        for( int i = 0; i < m_itmeList.Count; i++ )
        {
            if( items == null || items.Count <= i )
            {
                m_itmeList[i].SetActive( false );
                continue;
            }
            m_itmeList[i].SetActive( true );
            m_itmeList[i].GetComponent<Image>().sprite = _getItemIcon( items[i].type );
            m_itmeList[i].transform.Find( "value" ).GetComponent<Text>().text = "X " + items[i].amount.ToString();
            m_itmeList[i].transform.Find( "itemName" ).GetComponent<Text>().text = items[i].name;
        }

    }

    /// <summary>
    /// The badge is judged by whether an entry exists, not by its amount, so an entry with amount 0
    /// still shows at full strength as "X 0".
    /// </summary>
    private void SetValueAlpha( GameObject _ref, ItemInfo _data )
    {
        Image back = _ref.GetComponent<Image>();
        Text name = _ref.transform.Find( "name" ).GetComponent<Text>();
        Text value = _ref.transform.Find( "value" ).GetComponent<Text>();

        if( _data != null )
        {
            back.color = Color.white;
            name.color = new Color( name.color.r, name.color.g, name.color.b, 1f );
            value.color = new Color( value.color.r, value.color.g, value.color.b, 1f );
            value.text = "X " + _data.amount.ToString();
        }
        else
        {
            back.color = new Color( back.color.r, back.color.g, back.color.b, 0.5f );
            name.color = new Color( name.color.r, name.color.g, name.color.b, 0.5f );
            value.color = new Color( value.color.r, value.color.g, value.color.b, 0.5f );
            value.text = string.Empty;
        }
    }
}
