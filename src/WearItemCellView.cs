/*
 * A scroller cell that shows one wearable item and, when clicked, applies it to the character
 * through the OWWearCloth.UiController singleton. SetData stores the item and calls
 * RefreshCellView, which sets the selection bar, the lock, buy and new marks, and the grey tint
 * from the controller's current ids and shopping mode. OnClickButton records the item as the
 * current selection and passes backUpWearDic to RealWearItem. It then branches by category: type 0
 * sets wear every listed item, type 13 changes the background, clicking the item already worn in
 * shopping mode takes it off, and anything else is worn. The onOff field keeps the bar state from
 * the last click, so a repeat click on the same set or background turns it back.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

using EnhancedUI.EnhancedScroller;

using UnityEngine.UI;

public class WearItemCellView : EnhancedScrollerCellView
{
    public Image itemImage;
    public WearItemInfo wearItemInfo;

    public int itemId;
    public Image bar;

    public GameObject lockImage;
    public Text newText;

    public Image buyMarkImg;
    public Image newMarkImg;
    
    /// <summary>
    /// Bar state saved at the end of each click; with isToOriginal it decides whether a repeat
    /// click on a set or background undoes it.
    /// </summary>
    bool onOff = false;

    private void Start()
    {
        
        

    }

    private void Update()
    {

    }

    public void SetData(WearItemInfo wearItemInfo)
    {
        this.wearItemInfo = wearItemInfo;

        // An id already in newList has been seen, so its isNew flag is cleared before drawing; the
        // new mark shows only for ids not yet recorded.
        if (WearItemInfoController.Instance.newList.items.IndexOf(wearItemInfo.id) != -1 )
        {
            wearItemInfo.isNew = false;
        }
        RefreshCellView();

    }

    public void OnClickButton()
    {
        ZenriNex.ButtonSoundController.Instance.PlayOn();

        OWWearCloth.UiController uiController = OWWearCloth.UiController.Instance;

        WearTypeInfo wearType = uiController.GetCurentType();

        bool isVec = false;
        uiController.SetDescription(wearItemInfo.itemName, wearItemInfo.description);

        // Computed before currentStoreId is overwritten below; true when this cell's id was the
        // one picked last.
        bool isToOriginal = (uiController.currentStoreId == wearItemInfo.id);

        uiController.currentItemId = wearItemInfo.uid;
        uiController.currentStoreId = wearItemInfo.id;
        uiController.readyBuyItem = wearItemInfo;
        
        uiController.RefreshWearItemBar();
        
        Debug.Log("ID " + wearItemInfo.uid +  " ItemType " + wearType.parameter + " " + wearItemInfo.dressCode + " " + wearItemInfo.item_id+ " " + wearItemInfo.id);
        
        // This equals the uid just stored; the take-off branch changes currentItemId, and the
        // value is put back near the end of the method.
        int originalItem = uiController.currentItemId;
        
        uiController.RealWearItem(CharacterWearCloth.Instance.backUpWearDic);

        if (wearType.typeId == 0)
        {
            //套裝
                foreach (KeyValuePair<int, int> p in CharacterWearCloth.Instance.backUpWearDic)
                {
                    WearTypeInfo wearTypeInfo = WearTypeInfoController.Instance.GetWearTypeById(p.Key);
                    WearItemInfo Item = WearItemInfoController.Instance.GetByItemId(p.Value);

                    Debug.Log("---> " + p.Key + "  " + p.Value);
                    
                    // A slot value of 0 means nothing is stored, so the slot gets parameter 0 and
                    // the default id typeId * 100 + 1; for example, slot 3 gets 301.
                    if ( p.Value == 0)
                    {
                            uiController.mainCharacter.setParamFloat(wearTypeInfo.parameter, 0);
                            uiController.LocalChangeCloth(p.Key, p.Key * 100 + 1);
                    }
                    else
                    {
                            uiController.LocalChangeCloth(p.Key, p.Value);
                            uiController.mainCharacter.setParamFloat(wearTypeInfo.parameter, Item.dressCode);
                    }
                }

                Debug.Log("更換套裝");
                
                // A set lists its item ids separated by semicolons; each is read with int.Parse,
                // so a non-numeric entry throws a FormatException.
                string[] itemIds = wearItemInfo.item_id.Split(';');

                // The set is applied unless this is a repeat click on the same set while the bar
                // was on; in that case only the bar is hidden, and the slots stay as the loop
                // above left them.
                if (!isToOriginal || !onOff)
                
                {
                    
                    for (int i = 0; i < itemIds.Length; i++)
                    {
                        int itemId = int.Parse(itemIds[i]);
                        WearItemInfo itemInfo = WearItemInfoController.Instance.GetByItemId(itemId);

                        WearTypeInfo  itemType= WearTypeInfoController.Instance.GetWearTypeById(itemInfo.typeId);

                        Debug.Log(itemInfo.itemName + " "+ itemType.parameter);

                        // Type 11 is the hand slot; a set that contains one plays motion 20 at the
                        // end instead of motion 0.
                        if (itemInfo.typeId == 11)
                        {
                            isVec = true;
                        }
                        
                        uiController.mainCharacter.setParamFloat(itemType.parameter, itemInfo.dressCode);
                        uiController.LocalChangeCloth(itemInfo.typeId, itemInfo.uid);
                    }

                    bar.gameObject.SetActive(true);

                }
                else
                {
                    bar.gameObject.SetActive(false);
                }
                
            
        }
        else if (wearType.typeId == 13)
        {
            // 背景
                if (!isToOriginal || !   onOff  )
                {
                    Debug.Log("更換背景" +  wearItemInfo.itemName + " "+ wearItemInfo.uid  );
                    uiController.ChangeBGImage( wearItemInfo.uid);
                    uiController.LocalChangeCloth(wearItemInfo.typeId, wearItemInfo.uid);

                }
                else 
                {
                    // A repeat click on the same background while its bar was on puts back the
                    // controller's orignalBgImage.
                    uiController.bgSpriteRenderer.sprite = uiController.orignalBgImage;
                    bar.gameObject.SetActive(false);
                }
        }
        else if (uiController.GetLocalCloth(wearItemInfo.typeId) == wearItemInfo.uid && uiController.isShoppingMode )
        {
            // Clicking the item already worn in its slot in shopping mode takes it off: the slot
            // gets the default id typeId * 100 + 1 (type 2 gives 201), and the store selection and
            // pending purchase are cleared.
            int outfitid = wearItemInfo.typeId * 100 + 1;

            uiController.mainCharacter.setParamFloat(wearType.parameter, 0f);
            uiController.currentItemId = outfitid;
            uiController.LocalChangeCloth(wearItemInfo.typeId, outfitid);
            bar.gameObject.SetActive(false);

            if (uiController.isShoppingMode)
            {
                CharacterWearCloth.Instance.backUpWearDic[wearItemInfo.typeId] = outfitid;
            }

            uiController.currentStoreId = -1;
            uiController.readyBuyItem = null;

        }
        else
        {
            uiController.mainCharacter.setParamFloat(wearType.parameter, wearItemInfo.dressCode);
            uiController.LocalChangeCloth(wearItemInfo.typeId, wearItemInfo.uid);

            if (uiController.isShoppingMode)
            {
                // In shopping mode the choice is also written to backUpWearDic, which the next
                // click passes to RealWearItem.
                CharacterWearCloth.Instance.backUpWearDic[wearItemInfo.typeId] = wearItemInfo.uid;
            }
        }

        uiController.UpdatePointUi();

        newText.gameObject.SetActive(false);
        newMarkImg.gameObject.SetActive(false);

        // Only in shopping mode is the new flag cleared and the id saved with AddAndSave; SetData
        // later finds that id in newList.
        if (uiController.isShoppingMode && wearItemInfo.isNew)
        {
            wearItemInfo.isNew = false;
            WearItemInfoController.Instance.AddAndSave(wearItemInfo.id);
        }


        uiController.currentItemId = originalItem;
        if (wearItemInfo.typeId == 11 || isVec)
        {
            uiController.PlaySoundAndMotion(20);
        }
        else
        {
            uiController.PlaySoundAndMotion(0);
        }

        uiController.lastType = wearItemInfo.typeId;
        
        // Read by the next click on this cell to decide whether it toggles back.
        onOff = bar.gameObject.activeSelf;
        

    }

    /// <summary>
    /// Sets are tracked through currentStoreId (the item's id) and other items through
    /// currentItemId (the uid), so the bar test differs by type.
    /// </summary>
    public override void RefreshCellView()
    {
        if (wearItemInfo == null) return;

        if (wearItemInfo.typeId == 0 )
        {
            bar.gameObject.SetActive(wearItemInfo.id == OWWearCloth.UiController.Instance.currentStoreId);
        }
        else
        {
            bar.gameObject.SetActive(wearItemInfo.uid == OWWearCloth.UiController.Instance.currentItemId);
        }

        if (OWWearCloth.UiController.Instance.isShoppingMode)
        {
            lockImage.SetActive(wearItemInfo.lockMark);
            buyMarkImg.gameObject.SetActive(wearItemInfo.buyMark);
            newMarkImg.gameObject.SetActive(wearItemInfo.isNew);
            Debug.Log("Checked New , NEW IS : " + wearItemInfo.isNew);

            // Locked items are tinted half grey on the item image, the bar and the cell's own
            // Image, and their new mark is hidden even when isNew is true.
            if (wearItemInfo.lockMark)
            {
                itemImage.color = new Color(0.5f, 0.5f, 0.5f, 1);
                bar.color = itemImage.color;
                // This needs an Image on the same GameObject; without one GetComponent returns
                // null and setting the color throws.
                GetComponent<Image>().color = itemImage.color;
                newMarkImg.gameObject.SetActive(false);
            }
            else
            {
                itemImage.color = Color.white;
                bar.color = Color.white;
                GetComponent<Image>().color = Color.white;

                }
        }
        else
        {
            // Outside shopping mode every mark is hidden and all colours go back to white.
            lockImage.SetActive(false);
            buyMarkImg.gameObject.SetActive(false);
            newText.gameObject.SetActive(false);
            newMarkImg.gameObject.SetActive(false);
            itemImage.color = Color.white;
            bar.color = Color.white;
            GetComponent<Image>().color = Color.white;

        }

    }
}
