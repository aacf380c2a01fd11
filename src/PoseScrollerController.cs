/*
 * Feeds an EnhancedScroller with pose or face icons and slides the list panels up or down. The
 * type field decides which icon array GetNumberOfCells and GetCellView read, and switching type
 * reloads the scroller. The selected index is stored separately for poses and faces, so each list
 * gets its mark back when shown again. Update shows the scroll arrows from the visible range and
 * the last cell count.
 */
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;
using OWCamera;

public class PoseScrollerController : MonoBehaviour, IEnhancedScrollerDelegate
{
        public enum TYPE { POSE, FACE };

        public EnhancedScroller scroller;
        public EnhancedScrollerCellView cellViewPrefab;
        public Button photoButton;
        public Button downButton;

        public GameObject topScroller;
        public GameObject bottomScroller;

        public GameObject leftArrow;
        public GameObject rightArrow;

        public IconDataController iconDataController;

        /// <summary>
        /// Overwritten by GetNumberOfCells on each reload; the starting 3 is only used before the
        /// first reload.
        /// </summary>
        private int cellCount = 3;

        /// <summary>
        /// -1 means nothing selected; no cell has a negative index, so setMarkIcon(-1) hides every
        /// mark.
        /// </summary>
        public int faceIndex = -1;
        public int poseIndex = -1;


        /// <summary>
        /// Starts as FACE, so the first reload in Start shows face icons.
        /// </summary>
        private TYPE type = TYPE.FACE;

        // Use this for initialization
        void Start()
        {
                // The delegate has to be set before ReloadData, which calls back into this class
                // for the count and cells.
                scroller.Delegate = this;
                scroller.ReloadData(0f);
        }

        // Update is called once per frame
        void Update()
        {
                // With 10 icons and cells 0 to 3 visible, the left arrow is hidden (StartDataIndex
                // is 0) and the right one shown because 3 < 9.
                if (scroller.NumberOfCells > 0)
                {
                        leftArrow.SetActive(scroller.StartDataIndex > 0);
                        rightArrow.SetActive(scroller.EndDataIndex < (cellCount - 1));
                }
                else
                {
                        leftArrow.SetActive(false);
                        rightArrow.SetActive(false);
                }
        }
        #region implemented abstract members of EnhancedScrollerDelegate
        /// <summary>
        /// Caches the count in cellCount for Update's arrow check; any other type value would give
        /// 0 cells.
        /// </summary>
        public int GetNumberOfCells(EnhancedScroller scroller)
        {
                int cellNum = 0;
                if (type == TYPE.POSE)
                        cellNum = iconDataController.GetPoseCount();
                else if (type == TYPE.FACE)
                        cellNum = iconDataController.GetFaceCount();
                cellCount = cellNum;
                return cellNum;
        }

        public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
        {
                // All cells share a fixed size of 80.
                return 80;
        }

        /// <summary>
        /// The scroller recycles cell views made from cellViewPrefab, which must carry
        /// PoseCellView; SetIcon stores dataIndex for click handling and marking.
        /// </summary>
        public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
        {
                PoseCellView cellView;
                if (type == TYPE.POSE)
                {
                        cellView = scroller.GetCellView(cellViewPrefab) as PoseCellView;
                        cellView.SetIcon(iconDataController.GetPoseIcon(dataIndex), dataIndex);
                }
                else
                {
                        cellView = scroller.GetCellView(cellViewPrefab) as PoseCellView;
                        cellView.SetIcon(iconDataController.GetFaceIcon(dataIndex), dataIndex);
                }

                return cellView;
        }
        #endregion



        /// <summary>
        /// Only a real type change reloads and restores the mark, so the repeat calls from
        /// UiController do nothing.
        /// </summary>
        public void SetTypePose()
        {
                if (type != TYPE.POSE)
                {
                        type = TYPE.POSE;
                        scroller.ReloadData(0f);
                        // The mark is restored from the stored pose index; if that is still -1,
                        // no mark is shown.
                        setMarkIcon(poseIndex);
                }
        }

        public void SetTypeFace()
        {

                if (type != TYPE.FACE)
                {
                        type = TYPE.FACE;
                        scroller.ReloadData(0f);
                        setMarkIcon(faceIndex);
                }
        }

        public bool isPose()
        {
                return (type == TYPE.POSE);
        }

        /// <summary>
        /// Slides this panel to local y -304 in 0.4 s and the bottom panel to 40.6 in 0.2 s, then
        /// hides the photo button and shows the down button.
        /// </summary>
        public void ScrollUp()
        {
                iTween.MoveTo(this.gameObject, iTween.Hash("isLocal", true, "y", -304, "time", 0.4f, "onCompleteTarget", topScroller, "onComplete", "UpIconListPanelComplete"));
                iTween.MoveTo(bottomScroller, iTween.Hash("isLocal", true, "y", 40.6, "time", 0.2f, "onCompleteTarget", bottomScroller, "onComplete", "UpIconListPanelComplete"));
                photoButton.gameObject.SetActive(false);
                downButton.gameObject.SetActive(true);
        }

        /// <summary>
        /// Reverses ScrollUp: this panel to -390.59 in 0.4 s, the bottom panel to -32 in 1 s, and
        /// restores the photo button.
        /// </summary>
        public void ScrollDown()
        {
                iTween.MoveTo(this.gameObject, iTween.Hash("isLocal", true, "y", -390.59, "time", 0.4f, "onCompleteTarget", topScroller, "onComplete", "UpIconListPanelComplete"));
                iTween.MoveTo(bottomScroller, iTween.Hash("isLocal", true, "y", -32, "time", 1f, "onCompleteTarget", bottomScroller, "onComplete", "UpIconListPanelComplete"));
                photoButton.gameObject.SetActive(true);
                downButton.gameObject.SetActive(false);
        }

        /// <summary>
        /// Finds the mark through a fixed child position: child 1 of each cell shown is the mark.
        /// Changing the prefab breaks this.
        /// </summary>
        public void setMarkIcon(int index)
        {
                // The index is saved against the current type so that SetTypePose or SetTypeFace
                // can restore it later.
                if (type == TYPE.POSE)
                        poseIndex = index;
                else
                        faceIndex = index;

                // Goes through the cells shown, not the data, so at most one mark is shown: the
                // one of the cell holding the index.
                foreach (PoseCellView cell in scroller.GetComponentsInChildren<PoseCellView>())
                { cell.transform.GetChild(1).gameObject.SetActive(cell.index == index); }
        }

        /// <summary>
        /// Hides every shown mark but keeps poseIndex and faceIndex, so a later type switch brings
        /// the mark back.
        /// </summary>
        public void refreshMarkIcon()
        {
                foreach (PoseCellView cell in scroller.GetComponentsInChildren<PoseCellView>())
                { cell.transform.GetChild(1).gameObject.SetActive(false); }
        }
}
