using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One numbered brick on the board: each ball hit takes one HP, and at zero it asks BrickManager to
/// remove it. A brick that moves down into row zero ends the game.
/// </summary>
public class BrickScript : MonoBehaviour
{
    public Text _hpText;
    public Image _image;

    int _nHP;
    int _nRow;
    int _nCol;
    int _nIndexColor;

    #region FUNCTION
    public void SetData( int nHP, int nRow, int nCol, Color color, int nIndexColor )
    {
        _nHP = nHP;
        _nRow = nRow;
        _nCol = nCol;
        _nIndexColor = nIndexColor;
        _hpText.text = _nHP.ToString();
        _image.color = color;
    }

    public void DealDam()
    {
        _nHP--;
        _hpText.text = _nHP.ToString();
        SoundManager.GetInstance().PlayColide();

        // Only the hit that reaches zero asks for the removal; the object goes at the end of the frame.
        if( _nHP == 0 )
        {
            Messenger.Broadcast( Constant.MsgDeleteBrick, gameObject );
        }
    }

    /// <summary>
    /// Stops the move first, so a brick cleared from the board can no longer end the game.
    /// </summary>
    public void Destroy()
    {
        transform.DOKill();
        Destroy( gameObject );
    }

    public void MoveDown()
    {
        _nRow--;

        float nY = transform.localPosition.y;

        // Game over is announced once the move is done, never from inside BrickManager's loop.
        transform.DOLocalMoveY( nY - ( Constant.HEIGHT_BRICK + Constant.RANGE_Y ), 1.0f ).OnComplete( () =>
        {
            if( _nRow <= 0 )
            {
                Messenger.Broadcast( Constant.MsgGameOver );
            }
        } );
    }

    public BrickModel Export()
    {
        BrickModel model = new BrickModel()
        {
            Row = _nRow,
            Col = _nCol,
            HP = _nHP,
            IndexColor = _nIndexColor,
        };

        return model;
    }
    #endregion
}
