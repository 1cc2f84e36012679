/*
 * Keeps a grid row and column, pulses its scale forever with DOTween, and slides down one row per
 * MoveDown. Once its row reaches zero or below, CheckRow moves it to the ball layer, drops its
 * collider and broadcasts two messages. Export copies row and column into a save model.
 */
using DG.Tweening;
using UnityEngine;

public class BallItemScript : MonoBehaviour
{
    public GameObject _image;
    int _nRow;
    int _nCol;

    public int Row
    {
        set { _nRow = value; }
    }

    public int Col
    {
        set { _nCol = value; }
    }

    #region FUNCTION
    public void CheckRow()
    {
        if ( _nRow <= 0 )
        {
            gameObject.layer = ColisionDetect.LayerBall;
            Destroy( gameObject.GetComponent<CircleCollider2D>() );
            Messenger.Broadcast( Constant.MsgGetBallWhenColideBot, gameObject );
            Messenger.Broadcast( Constant.MsgRemoveBallItem, gameObject );
        }
    }

    public void MoveDown()
    {
        _nRow--;

        float nY = transform.localPosition.y;

        // The row counter drops at once, while the move to one cell pitch lower (brick height plus
        // vertical gap) takes a second.
        transform.DOLocalMoveY( nY - ( Constant.HEIGHT_BRICK + Constant.RANGE_Y ), 1.0f );
    }

    private void Start()
    {
        var sequence = DOTween.Sequence();

        sequence.Append( gameObject.transform.DOScale( 1.2f, 0.4f ) );
        sequence.Append( gameObject.transform.DOScale( 1, 0.4f ) );

        // Passing -1 repeats the grow-to-1.2x-then-back pulse without end.
        sequence.SetLoops( -1 );
    }

    public BallItemModel Export()
	{
        BallItemModel model = new BallItemModel()
		{
            Row = _nRow,
            Col = _nCol,
		};

        return model;
	}
    #endregion
}
