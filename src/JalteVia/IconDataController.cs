/*
 * Keeps the icon set: each object in iconListObject is one page, and its children are the icons,
 * each carrying IconInfo and Image. Awake indexes every icon by id, then overlays the descriptions
 * saved on disk; currentPage picks the page the scroller shows. Descriptions are edited in place,
 * with oldDescription as the last committed copy. UpdateDescription commits the edits and writes
 * the file, while ReverseDescription restores the copy. The file holds one JSON line per icon, in
 * page-then-child order.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using UnityEngine.UI;

namespace JalteVia
{
    public class IconDataController : MonoBehaviour
    {
        /// <summary>
        /// One entry per page; a child's position under its page is its data index for GetIconInfo.
        /// </summary>
        public GameObject[] iconListObject;
        /// <summary>
        /// Maps id to Image for every icon of every page; filled in Awake.
        /// </summary>
        public Dictionary<int, Image> iconDic = new Dictionary<int, Image>();
        /// <summary>
        /// Page shown by the scroller; ChangeCurrentPage keeps it within 0 to 3.
        /// </summary>
        public int currentPage;

        void Awake()
        {
            for (int i = 0; i < iconListObject.Length; i++)
            {
                int max = iconListObject[i].transform.childCount;
                for (int j = 0; j < max; j++)
                {
                    Transform child = iconListObject[i].transform.GetChild(j);
                    IconInfo info = child.GetComponent<IconInfo>();
                    // The snapshot is taken before LoadAll, which refreshes it to the loaded text.
                    info.oldDescription = info.description;
                    // Ids must be unique across all pages, since Dictionary.Add throws on a
                    // repeated key.
                    iconDic.Add(info.id, info.GetComponent<Image>());
                }
            }
            LoadAll();
        }

        /// <summary>
        /// Returns null for an unknown id rather than throwing.
        /// </summary>
        public Image FindImageById(int iconId)
        {
            if (iconDic.ContainsKey(iconId))
            {
                return iconDic[iconId];
            }
            return null;
        }

        /// <summary>
        /// i is the page and j the child index. Returns null when either is past the end, and
        /// GetCellView checks for that.
        /// </summary>
        public IconInfo GetIconInfo(int i, int j)
        {
            if (i < iconListObject.Length && j < iconListObject[i].transform.childCount)
            {
                Transform child = iconListObject[i].transform.GetChild(j);
                return child.GetComponent<IconInfo>();
            }
            return null;
        }

        /// <summary>
        /// Child count of the current page, which the scroller uses as its cell count.
        /// </summary>
        public int currenPageCount()
        {
            return iconListObject[currentPage].transform.childCount;
        }

        /// <summary>
        /// The range is fixed at four pages; any other number leaves currentPage unchanged, so 4 or
        /// -1 keeps the old page.
        /// </summary>
        public void ChangeCurrentPage(int pageNum)
        {
            if (pageNum >= 0 && pageNum < 4)
            {
                currentPage = pageNum;
            }
        }

        /// <summary>
        /// Commit: copies each current description into oldDescription, then writes them all to
        /// disk.
        /// </summary>
        public void UpdateDescription()
        {
            for (int i = 0; i < iconListObject.Length; i++)
            {
                int max = iconListObject[i].transform.childCount;
                for (int j = 0; j < max; j++)
                {
                    Transform child = iconListObject[i].transform.GetChild(j);
                    IconInfo info = child.GetComponent<IconInfo>();
                    info.oldDescription = info.description;
                }
            }
            SaveAll();
        }

        /// <summary>
        /// Undo: restores the last committed description of every icon without touching the file.
        /// </summary>
        public void ReverseDescription()
        {
            for (int i = 0; i < iconListObject.Length; i++)
            {
                int max = iconListObject[i].transform.childCount;
                for (int j = 0; j < max; j++)
                {
                    Transform child = iconListObject[i].transform.GetChild(j);
                    IconInfo info = child.GetComponent<IconInfo>();
                    info.description = info.oldDescription;
                }
            }
        }

        /// <summary>
        /// Turns dragging on or off for every icon on every page at once.
        /// </summary>
        public void EnableAllDragAndDropItem(bool flag)
        {
            for (int i = 0; i < iconListObject.Length; i++)
            {
                int max = iconListObject[i].transform.childCount;
                for (int j = 0; j < max; j++)
                {
                    Transform child = iconListObject[i].transform.GetChild(j);
                    DragAndDropItem dragAndDropItem = child.GetComponent<DragAndDropItem>();
                    dragAndDropItem.enabled = flag;
                }
            }
        }

        /// <summary>
        /// Overwrites UserData/IconInfo.db under the persistent data path, creating the folder
        /// first if needed.
        /// </summary>
        public void SaveAll()
        {
            string userDataFolder = Path.Combine(Application.persistentDataPath, "UserData");
            if (!Directory.Exists(userDataFolder))
            {
                Directory.CreateDirectory(userDataFolder);
            }

            string iconFilePath = Path.Combine(userDataFolder, "IconInfo.db");
            Debug.Log("Save All " + iconFilePath);
            StreamWriter sw = new StreamWriter(iconFilePath);
            // One record is reused for every icon, because ToJson serializes it on the spot, so
            // each line is its own snapshot, such as {"id":3,"description":"..."}.
            MiniIconInfo info = new MiniIconInfo();

            for (int i = 0; i < iconListObject.Length; i++)
            {
                int max = iconListObject[i].transform.childCount;
                for (int j = 0; j < max; j++)
                {
                    Transform child = iconListObject[i].transform.GetChild(j);
                    IconInfo realInfo = child.GetComponent<IconInfo>();
                    info.id = realInfo.id;
                    info.description = realInfo.description;
                    string json = JsonUtility.ToJson(info);
                    sw.WriteLine(json);
                }
            }
            sw.Close();
        }

        /// <summary>
        /// A missing folder means nothing was saved yet, so the folder is created and the scene
        /// descriptions stay as they are. A present folder without the file changes nothing either.
        /// </summary>
        public void LoadAll()
        {
            string userDataFolder = Path.Combine(Application.persistentDataPath, "UserData");
            if (!Directory.Exists(userDataFolder))
            {
                Directory.CreateDirectory(userDataFolder);
            }
            else
            {
                Dictionary<int, string> tempDic = new Dictionary<int, string>();

                string iconFilePath = Path.Combine(userDataFolder, "IconInfo.db");
                if (File.Exists(iconFilePath))
                {
                    string dataAsJson = string.Empty;
                    StreamReader sr = new StreamReader(iconFilePath);

                    // Each line is one id and description record. Ids in the file must be unique,
                    // since tempDic.Add throws on a repeated key.
                    while ((dataAsJson = sr.ReadLine()) != null)
                    {
                        MiniIconInfo iconInfo = JsonUtility.FromJson<MiniIconInfo>(dataAsJson);
                        tempDic.Add(iconInfo.id, iconInfo.description);
                    }
                    sr.Close();

                    for (int i = 0; i < iconListObject.Length; i++)
                    {
                        int max = iconListObject[i].transform.childCount;
                        for (int j = 0; j < max; j++)
                        {
                            Transform child = iconListObject[i].transform.GetChild(j);
                            IconInfo info = child.GetComponent<IconInfo>();
                            // An icon added after the file was written keeps its scene label.
                            info.description = tempDic.ContainsKey(info.id) ? tempDic[info.id] : info.description;
                            // The loaded text also becomes the committed copy, so a later
                            // ReverseDescription returns to it.
                            info.oldDescription = info.description;
                        }
                    }
                }

            }
        }

    }
}
