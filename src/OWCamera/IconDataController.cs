/*
 * Serves icons from two inspector-set sprite arrays by index, together with their lengths; the
 * pose scroller uses the counts to size its list and the icons to fill its cells.
 */
using UnityEngine;

namespace OWCamera
{
        public class IconDataController : MonoBehaviour
        {
                public Sprite[] poseIcon;
                public Sprite[] faceIcon;
                // Use this for initialization
                void Start()
                {

                }

                // Update is called once per frame
                void Update()
                {

                }

                /// <summary>
                /// Index must lie in 0..faceIcon.Length-1; anything else throws
                /// IndexOutOfRangeException, since there is no check.
                /// </summary>
                public Sprite GetFaceIcon(int dataIndex)
                {
                        return faceIcon[dataIndex];
                }

                public Sprite GetPoseIcon(int dataIndex)
                {
                        return poseIcon[dataIndex];
                }

                /// <summary>
                /// Read by the scroller each time it reloads, so changing the array changes the
                /// list length on the next reload.
                /// </summary>
                public int GetFaceCount()
                {
                        return faceIcon.Length;
                }

                public int GetPoseCount()
                {
                        return poseIcon.Length;
                }
        }
}
