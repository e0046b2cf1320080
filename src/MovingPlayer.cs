/*
 * Forwards a move button's pressed state to the player tank's isMoving flag.
 */
using UnityEngine;

public class MovingPlayer : MonoBehaviour
{
    public void IsMove(bool moving)
    {
        PlayerTank.Instance.isMoving = moving;
    }
}
