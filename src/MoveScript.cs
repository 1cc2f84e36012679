/*
 * Drives one ball's physics: CalcualteAB makes the body dynamic and sets a fixed-speed velocity
 * toward a target point, and StopMove freezes the ball by making its body static.
 */
using UnityEngine;

public class MoveScript : MonoBehaviour {

    private const int SPEED = 1300;

    private Rigidbody2D _rigid;
    private Vector2 _vectorB;

    // Use this for initialization
    void Awake () {
        _rigid = GetComponent<Rigidbody2D>();
    }

    public void StopMove()
    {
        _rigid.bodyType = RigidbodyType2D.Static;
    }

    public void CalcualteAB(Vector2 pointA, Vector2 pointB)
    {
        _rigid.bodyType = RigidbodyType2D.Dynamic;
        _vectorB = new Vector2(pointB.x - pointA.x, pointB.y - pointA.y);
        _rigid.velocity = Vector3.Normalize(_vectorB) * SPEED;
    }
}
