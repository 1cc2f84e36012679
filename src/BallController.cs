/*
 * Subscribes a Vector2 handler to the rotate message in Start and unsubscribes the same handler in
 * OnDestroy.
 */
using UnityEngine;

public class BallController : MonoBehaviour
{
    void Start()
    {
        Messenger.AddListener<Vector2>( Constant.MsgRotate, RotateAngel );
    }

    private void OnDestroy()
    {
        Messenger.RemoveListener<Vector2>( Constant.MsgRotate, RotateAngel );
    }

    void RotateAngel( Vector2 vector )
    {
    }
}
