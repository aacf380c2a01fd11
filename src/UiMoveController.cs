/*
 * Slides this object along local x by a given distance over 0.4 s with iTween. Each target is
 * computed from the position at call time, so a call made mid-tween starts from there.
 */
using UnityEngine;

public class UiMoveController : MonoBehaviour {

    public void MoveRight(float distance)
    {
        float x = gameObject.transform.localPosition.x + distance;
        iTween.MoveTo(gameObject, iTween.Hash("isLocal", true, "x", x, "time", 0.4f));
    }

    public void MoveLeft(float distance)
    {
        float x = gameObject.transform.localPosition.x - distance;
        iTween.MoveTo(gameObject, iTween.Hash("isLocal", true, "x", x, "time", 0.4f));
    }

}
