/*
 * Handles physics contacts for objects on the ball layer. Entering a BallItem trigger turns that
 * item into a ball and announces it, hitting a Brick damages it, and hitting WallBot stops this
 * ball's movement and broadcasts the bottom-collision message.
 */
using UnityEngine;

public class ColisionDetect : MonoBehaviour
{
    public const int LayerBall = 8;
    void OnCollisionEnter2D( Collision2D coll )
    {
        if( gameObject.layer != LayerBall )
            return;

        ProcessBallWithObject( coll );
    }

    private void OnTriggerEnter2D( Collider2D coll )
    {
        if( gameObject.layer != LayerBall )
            return;

        if( coll.gameObject.tag == "BallItem" )
        {
            coll.gameObject.layer = LayerBall;
            // Dropping the CircleCollider2D keeps the item from firing this trigger again; the
            // layer change matches what BallItemScript.CheckRow does at the bottom row.
            Destroy( coll.gameObject.GetComponent<CircleCollider2D>() );
            Messenger.Broadcast( Constant.MsgRemoveBallItem, coll.gameObject );
            Messenger.Broadcast( Constant.MsgGetBallItem, coll.gameObject );
            SoundManager.GetInstance().PlayGetBall();
        }
    }

    #region FUNCTION
    void ProcessBallWithObject( Collision2D colider )
    {
        switch( colider.gameObject.tag )
        {
            case "Brick":
                colider.gameObject.GetComponent<BrickScript>().DealDam();
                break;
            case "WallBot":
                GetComponent<MoveScript>().StopMove();
                Messenger.Broadcast( Constant.MsgColideBot, gameObject );
                break;
        }
    }
    #endregion
}
