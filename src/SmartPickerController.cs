/*
 * Fills a scroll picker with consecutive numbers at Awake and reads the chosen number back into
 * value when an item is selected.
 */
using UnityEngine;
using UnityEngine.UI;
using Picker;

public class SmartPickerController : MonoBehaviour
{
    public int itemStart, itemCount;
    public GameObject basePickItem;
    public PickerScrollRect picker;
    public string format;

    public int value = 12;
    // Use this for initialization
    void Awake()
    {
        // The base item becomes Item.0 showing itemStart, and itemCount clones follow, so there
        // are itemCount + 1 items. With itemStart 1, itemCount 11 and format "00", they read "01"
        // to "12".
        string format = itemStart.ToString(this.format);
        basePickItem.GetComponent<Text>().text = format;
        basePickItem.transform.GetChild(0).GetComponent<Text>().text = format;
        basePickItem.name = "Item.0";
        for (int cnt = 0; cnt < itemCount; cnt++)
        {
            GameObject newItem = Instantiate(basePickItem);
            newItem.transform.SetParent(basePickItem.transform.parent);
            newItem.transform.localPosition = Vector3.zero;

            format = (itemStart + cnt + 1).ToString(this.format);
            newItem.GetComponent<Text>().text = format;
            newItem.transform.GetChild(0).GetComponent<Text>().text = format;
            newItem.name = "Item." + (cnt + 1).ToString();
        }
        Debug.Log(gameObject.name + " End of " + itemCount.ToString());
    }
    void Start()
    {
    }

    // Update is called once per frame
    void Update() {

    }

    public void OnSelectItem()
    {
        GameObject key = picker.GetSelectedItem();
        // The displayed text is parsed back, so format must produce plain integer text or
        // int.Parse throws.
        value = int.Parse(key.GetComponent<Text>().text);

    }
    public void MoveTo(int offset)
    {
        Debug.Log("name + Picker Do Move To " + offset.ToString());
        // offset is a sibling index under the items' shared parent, so 0 is the base item.
        PickerItem pi = basePickItem.transform.parent.GetChild(offset).GetComponent<PickerItem>();
        picker.ScrollTo(pi);
    }
    public void OnClick(int offset)
    {
        Debug.Log(gameObject.name + " Picker OnClick " + offset.ToString());
        picker.ScrollTo(offset);
    }
}
