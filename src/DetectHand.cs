using UnityEngine;

/// <summary>
/// Tells at the moment it is asked whether the player's hand is on the screen: a touch or a held
/// mouse button gives Key1, nothing held gives Key2.
/// </summary>
public class DetectHand : MonoBehaviour
{
    public enum Direction
    {
        Key1,
        Key2
    }

    public Direction mDirection = Direction.Key2;

    public void DetectInput()
    {
        bool held = Input.touchCount > 0 || Input.GetMouseButton(0);
        mDirection = held ? Direction.Key1 : Direction.Key2;
    }
}
