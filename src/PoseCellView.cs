/*
 * One cell in the pose/face icon list: it remembers its data index, shows an icon, and on click
 * plays that pose or face on the character and marks itself as selected in the scroller.
 */
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;
using OWCamera;

public class PoseCellView : EnhancedScrollerCellView
{
        public Image selectImage;
        public Image itemImage;
        /// <summary>
        /// Data index set by SetIcon; the scroller's mark logic compares against it.
        /// </summary>
        public int index;

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        public void SetIcon(Sprite sprite, int dataIndex)
        {
                index = dataIndex;
                itemImage.sprite = sprite;
        }

        public void OnClickButton()
        {
                ZenriNex.ButtonSoundController.Instance.PlayOn();
                // The scroller's current type decides whether the same index means a pose or a
                // face.
                if (UiController.Instance.poseScrollerController.isPose())
                        UiController.Instance.PlayPose(index);
                else
                        UiController.Instance.PlayFace(index);
                // The controller is looked up by its exact GameObject name, so renaming that
                // object breaks the marking.
                GameObject.Find("Pose Scroller Controller").GetComponent<PoseScrollerController>().setMarkIcon(index);
        }
}
