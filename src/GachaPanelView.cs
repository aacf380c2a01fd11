/*
 * Drives the gacha screen. Start fills the currency texts from data held by a sibling
 * LoadingController, RefreshReward fills the reward table rows, and ShowGachaAnimation wires the
 * draw button to a callback. RefreshGachaResultReward builds the result panel from a
 * GachaRewardData. It adds the soul and guardian amounts into two fixed badges and clones a
 * template cell for every other item. The list of cloned cells is kept between calls, so each new
 * result first destroys the cells from the previous one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GachaPanelView : MonoBehaviour
{
    [Header("----- Main Panel -----")]
    public GameObject m_mainPanel;
    public GameObject m_currencyGroup;
    public GameObject m_rewardGroup;
    public GameObject m_btnGroup;
    public GameObject m_tipsGroup;
    public GameObject m_GachaAnimationGroup;
    public GameObject m_GachaResultGroup;

    [Header("Currency Group")]
    public Text m_txtCurrencySoulName;
    public Text m_txtCurrencySoulValue;
    public Text m_txtCurrencyGuardianName;
    public Text m_txtCurrencyGuardianValue;

    [Header("Reward Group")]
    public ScrollRect m_rectScrollRect;
    public List<RewardCell> m_rewardList;

    [Header("Button Group")]
    public Button m_btnBack;
    public Button m_playAds;
    public Button m_btnShowDetail;
    public Button m_btnGacha;
    public Button m_btnConfirmResult;

    [Header("----- Gacha Result -----")]
    public Text m_txtResultTitle;
    public Text m_txtMiniResultTitle;
    public RectTransform m_resultRewardHolder;
    public GameObject m_tempResultItemCell;
    public Image m_imgPoetry;
    public GameObject m_objResultCurrencySoul;
    public GameObject m_objResultCurrencyGuardian;

    [Header("----- Other -----")] 
    public GameObject m_coverPanel;
    public GameObject m_adsBar;

    public NetController netController;

    [Header("----- Scroller ----")]
    public GameObject rewardAdScroller;

    /// <summary>
    /// Owns the cells cloned by RefreshGachaResultReward, so the next result can destroy them
    /// before it builds its own.
    /// </summary>
    private List<GameObject> _savedResultRewardItemObj = new List<GameObject>();

    // Use this for initialization
    private void Start()
    {
        // Needs a LoadingController on this same object, and its mainDataObj must carry a
        // CurrencyInfoController. If either is missing, GetComponent returns null and the next
        // access throws.
        LoadingController loading = this.GetComponent<LoadingController>();
        CurrencyInfo currency = loading.mainDataObj.GetComponent<CurrencyInfoController>().currencyInfo;
        RefreshCurrency(currency.soulPoint, currency.guardianPoint);
    }

    public void RefreshCurrency( int _soul, int _Guardian )
    {
        m_txtCurrencySoulValue.text = _soul.ToString();
        m_txtCurrencyGuardianValue.text = _Guardian.ToString();
    }

    /// <summary>
    /// _index must be a valid position in m_rewardList. The call passes straight through to
    /// RewardCell.Refresh, which splits the currencies from the items.
    /// </summary>
    public void RefreshReward( int _index, string _title, List<ItemInfo> _items, CommonDelegate.GetObject<Sprite, Enum_ItemType> _getItemIcon )
    {
        m_rewardList[_index].Refresh( _title, _items, _getItemIcon );
    }
    
    public void ShowMainPanel( bool _title, bool _currency, bool _reward, bool _button )
    {
        m_currencyGroup.SetActive( _currency );
        m_rewardGroup.SetActive( _reward );
        m_btnGroup.SetActive( _button );
    }

    public void ShowGachaAnimation( Action _cbTapScreen )
    {
        m_GachaAnimationGroup.SetActive( true );
        // Clearing the button first stops listeners from piling up when the panel is shown again.
        // With a null callback the button is left with no listener at all.
        m_btnGacha.onClick.RemoveAllListeners();

        if( _cbTapScreen != null )
            m_btnGacha.onClick.AddListener( () =>
            {
                _cbTapScreen();
            } );
    }

    public void RefreshGachaResultReward( GachaRewardData _data, string _title, CommonDelegate.GetObject<Sprite, int> getPoetrySprite, CommonDelegate.GetObject<Sprite, Enum_ItemType> getItemIconSprite )
    {
        int soul = 0;
        int guardian = 0;

        m_txtResultTitle.text = _title;
        m_txtMiniResultTitle.text = _title;
        // The luckyLevel value is used only as the key for the poetry sprite lookup.
        m_imgPoetry.sprite = getPoetrySprite( _data.luckyLevel );

        // DestroyImmediate removes the old cells right away, not at the end of the frame, so the
        // holder holds only this result's cells.
        for( int i = 0; i < _savedResultRewardItemObj.Count; i++ )
        {
            DestroyImmediate( _savedResultRewardItemObj[i] );
        }
        _savedResultRewardItemObj.Clear();


        // Currency entries are summed, not shown one by one. For example, SoulPoint entries of 100
        // and 50 give soul = 150, which shows as "X 150". Every other type gets its own cloned
        // cell.
        for (int i = 0; i < _data.items.Count; i++)
        {
            ItemInfo temp = _data.items[i];

            switch( temp.type )
            {
                case Enum_ItemType.SoulPoint:
                    soul += temp.amount;
                break;

                case Enum_ItemType.GuardianPoint:
                    guardian += temp.amount;
                break;


                default:
                {
                    // A clone copies the template's active state, so it is switched on here. The
                    // template needs an Image on its root and children named "value" and
                    // "itemName".
                    GameObject go = Instantiate( m_tempResultItemCell, m_resultRewardHolder );
                    go.SetActive( true );
                    go.transform.Find( "value" ).GetComponent<Text>().text = "X " + temp.amount.ToString();
                    go.transform.Find( "itemName" ).GetComponent<Text>().text = temp.name;
                    go.GetComponent<Image>().sprite = getItemIconSprite( temp.type );

                    _savedResultRewardItemObj.Add( go );
                }
                break;

            }
        }

        // A total of zero dims the badge. This is what happens to a currency that was not in the
        // result.
        SetValueAlpha( m_objResultCurrencySoul, soul );
        SetValueAlpha( m_objResultCurrencyGuardian, guardian );

        
    }

    /// <summary>
    /// A positive value gives a white background, opaque text and "X n". Zero or a negative value
    /// keeps each color's RGB, sets alpha to 0.5 and clears the text.
    /// </summary>
    private void SetValueAlpha( GameObject _ref, int _value )
    {
        Image back = _ref.GetComponent<Image>();
        Text name = _ref.transform.Find( "name" ).GetComponent<Text>();
        Text value = _ref.transform.Find( "value" ).GetComponent<Text>();

        if( _value > 0 )
        {
            back.color = Color.white;
            name.color = new Color( name.color.r, name.color.g, name.color.b, 1f );
            value.color = new Color( value.color.r, value.color.g, value.color.b, 1f );
            value.text = "X " + _value.ToString();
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

/// <summary>
/// The parameterless constructor leaves items null. RefreshGachaResultReward reads items.Count, so
/// items must be set before that call.
/// </summary>
public class GachaRewardData
{
    public int luckyLevel;
    public List<ItemInfo> items;

    public GachaRewardData( int luckyLevel, List<ItemInfo> items )
    {
        this.luckyLevel = luckyLevel;
        this.items = items;
    }
    public GachaRewardData() { }
}
