/*
 * Spawns and tracks the bricks and ball items on a board, keeping both in one list of GameObjects
 * told apart by which script each carries. CreateNewWaveBrick picks one color and distinct random
 * columns for a new top row, adds one ball item in another free column, shifts every tracked
 * object down a row, then lets ball items at the bottom run CheckRow. Messenger callbacks drop
 * objects from the list when a brick is deleted or a ball item is removed. The Export and Import
 * methods turn the list into save models and back, rebuilding positions from row and column.
 */
using System.Collections.Generic;
using UnityEngine;

public class BrickManager : MonoBehaviour
{
    const string PATH_BRICH_PREFAB = "Prefab/Brick";
    const string PATH_BALL_ITEM_PREFAB = "Prefab/BallItem";
    
    public int _Row;
    public int _Col;

    /// <summary>
    /// The position in this list is the IndexColor saved in BrickModel, so the order added in
    /// InitListColor must stay fixed for saved games to restore the same colors.
    /// </summary>
    List<Color> _listColor = new List<Color>( 5 );
    /// <summary>
    /// Holds both bricks and ball items; other methods tell them apart by checking GetComponent for
    /// BrickScript or BallItemScript being null.
    /// </summary>
    List<GameObject> _listBrickManager = new List<GameObject>( 10 );

    float _nWidthBoard;
    float _nHeightBoard;

    /// <summary>
    /// Pool of column indices not yet used in the current wave; refilled by RenewListIndexCol and
    /// drawn from without replacement by GetRandomIndexCol.
    /// </summary>
    List<int> _listIndexCol;
    private void Awake()
    {
        _listIndexCol = new List<int>( _Col );
        
        // SetPositionObject subtracts half of these sizes to place cell 0 relative to the board.
        _nWidthBoard = GetComponent<RectTransform>().sizeDelta.x;
        _nHeightBoard = GetComponent<RectTransform>().sizeDelta.y;

        InitListColor();
    }

    void InitListColor()
	{
        _listColor.Add( new Color( 0f, 0.8392157f, 0.03137255f, 1f ) );  // green
        _listColor.Add( new Color( 1f, 0.7490196f, 0.5529412f, 1f ) );  // light orange
        _listColor.Add( new Color( 0.7921569f, 0.1411765f, 1f, 1f ) );  // pink
        _listColor.Add( new Color( 0.5254902f, 0.4588235f, 0.9960784f, 1f ) ); // blue
        _listColor.Add( new Color( 0.9647059f, 0f, 0.05490196f, 1f ) ); // Red
    }

    public void ClearAllBrick()
	{
        // Bricks go through BrickScript.Destroy and anything else is destroyed directly; the list
        // is cleared only after the loop so indices stay valid while iterating.
        for( int i = 0, nCount = _listBrickManager.Count; i < nCount; ++i )
		{
            BrickScript brick = _listBrickManager[i].GetComponent<BrickScript>();
            if( brick!= null)
			{
                brick.Destroy();
            }
            else
			{
                Destroy( _listBrickManager[i] );
            }
		}

        _listBrickManager.Clear();
	}

    void Start()
    {
        Messenger.AddListener<GameObject>( Constant.MsgDeleteBrick, OnDeleteBrick );
        Messenger.AddListener<GameObject>( Constant.MsgRemoveBallItem, OnRemoveBallItem );
    }

    private void OnDestroy()
    {
        Messenger.RemoveListener<GameObject>( Constant.MsgDeleteBrick, OnDeleteBrick );
        Messenger.RemoveListener<GameObject>( Constant.MsgRemoveBallItem, OnRemoveBallItem );
    }

    void OnRemoveBallItem( GameObject ball )
	{
        // Removes only the first match; an object that is not tracked is ignored silently, unlike
        // OnDeleteBrick, which logs an error.
        for( int i = 0, nCount = _listBrickManager.Count; i < nCount; i++ )
		{
            if( _listBrickManager[i] == ball )
			{
                _listBrickManager.RemoveAt( i );
                break;
			}
		}
	}

    void OnDeleteBrick( GameObject brick )
	{
        int nCount = _listBrickManager.Count;
        int index = -1;
        for ( int i = 0; i < nCount; i++ )
        {
            if( _listBrickManager[i] == brick )
            {
                index = i;
                break;
            }


        }

        if( index == -1 )
		{
            Debug.LogError( "OnDeleteBrick fail " );
            return;
		}

        // The entry leaves the list before BrickScript.Destroy runs, so later passes over the list
        // no longer see it.
        _listBrickManager.RemoveAt( index );

        brick.GetComponent<BrickScript>().Destroy();
    }


    #region FUNCTION
    void RenewListIndexCol()
	{
        _listIndexCol.Clear();

        for( int i = 0; i < _Col; i++ )
		{
            _listIndexCol.Add( i );
		}
	}

    int GetRandomIndexCol()
	{
        // The int overload of Random.Range excludes its upper bound, so any remaining slot can be
        // picked; with an empty pool the index lookup below throws.
        int index = Random.Range( 0, _listIndexCol.Count );

        int nIndexCol = _listIndexCol[index];
        _listIndexCol.RemoveAt( index );

        return nIndexCol;
	}
    public void CreateNewWaveBrick( int nScore )
    {
        RenewListIndexCol();

        // Every wave starts on the top row _Row - 1; MoveDownAll then shifts it down with
        // everything else.
        int nRow = _Row - 1;
        // Each brick and the ball item take distinct columns from the pool, so this count plus one
        // must not exceed _Col.
        int nCol = GetNumberColumnInit( nScore );

        int nCountCol;
        // One color per wave; its index is passed along so the brick can be saved and restored
        // with the same color.
        int indexColor = Random.Range( 0, _listColor.Count );

        Color color = _listColor[indexColor];
        for( int i = nCol; i != 0; i-- )
        {
            nCountCol = GetRandomIndexCol();

            GameObject obj = GetBrick();
            BrickScript brickScript = obj.GetComponent<BrickScript>();

            // The score is passed in the slot that ImportListBrick fills with the saved HP.
            brickScript.SetData( nScore, nRow, nCountCol, color, indexColor );
            SetPositionObject( obj, nRow, nCountCol );
        }

        // The ball item draws one more column from the same pool, so it never shares a column with
        // this wave's bricks.
        nCountCol = GetRandomIndexCol();

        GameObject objball = GetBallItem();
        objball.GetComponent<BallItemScript>().Row = nRow;
        objball.GetComponent<BallItemScript>().Col = nCountCol;
        SetPositionObject( objball, nRow, nCountCol );
        // GetBrick and GetBallItem already added the new objects to the list, so they move down
        // too.
        MoveDownAll();

        // Runs after MoveDownAll so ball items that have just reached row 0 are caught.
        CheckBallItemInLastRow();
    }

    int GetNumberColumnInit( int nScore )
	{
        int nCol = 0;
        
        // Example: score 10 gives 1 or 2 bricks, score 20 gives 2 to 4, and score 30 with _Col 7
        // gives 1 to 5, since the upper bound is exclusive.
        if( nScore <= 12 )
        {
            nCol = Random.Range( 1, 3 );
        }
        else if( nScore <= 25 )
        {
            nCol = Random.Range( 2, 5 );
        }
        else
        {
            nCol = Random.Range( 1, _Col - 1 );
        }

        return nCol;
    }
    
    void MoveDownAll()
	{
        for( int i = 0, nCount = _listBrickManager.Count; i < nCount; i++ )
        {
            BrickScript brick = _listBrickManager[i].GetComponent<BrickScript>();
            if( brick != null)
				brick.MoveDown();
			else
                _listBrickManager[i].GetComponent<BallItemScript>().MoveDown();
        }
    }

    void CheckBallItemInLastRow()
    {
        int nCount = _listBrickManager.Count;
        // Ball items are copied out first because CheckRow can broadcast MsgRemoveBallItem, whose
        // handler removes entries from _listBrickManager during iteration.
        List<BallItemScript> listItem = new List<BallItemScript>();

        for( int i = 0; i < nCount; i++)
        {
            BallItemScript item = _listBrickManager[i].GetComponent<BallItemScript>();

            if( item != null)
			{
                listItem.Add( item );
            }
        }

        nCount = listItem.Count;
        for( int i = 0; i < listItem.Count; ++i )
		{
            listItem[i].CheckRow();
		}

        listItem.Clear();
    }

    void SetPositionObject( GameObject go, int nRow, int nCol )
    {
        RectTransform rec = go.GetComponent<RectTransform>();

        // Example: on a board 600 wide, column 0 sits at 4 - 300 + WIDTH_BRICK/2, and each further
        // column adds WIDTH_BRICK + RANGE_X; rows work the same way from a 3-unit bottom margin.
        rec.localPosition = new Vector2( 4.0f - _nWidthBoard / 2f + Constant.WIDTH_BRICK / 2 + ( Constant.WIDTH_BRICK + Constant.RANGE_X ) * nCol
                                       , 3.0f - _nHeightBoard / 2f + Constant.HEIGHT_BRICK / 2 + ( Constant.HEIGHT_BRICK + Constant.RANGE_Y ) * nRow );
    }

    GameObject GetBrick()
    {
        // Each call loads the prefab through Resources, parents the copy to this board, resets its
        // scale and position, and adds it to the shared list.
        GameObject go = GameObject.Instantiate( Resources.Load<GameObject>( PATH_BRICH_PREFAB ) );
        go.transform.SetParent( transform );
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        _listBrickManager.Add( go );
        return go;
    }

    GameObject GetBallItem()
    {
        GameObject go = GameObject.Instantiate( Resources.Load<GameObject>( PATH_BALL_ITEM_PREFAB ) );
        go.transform.SetParent( transform );
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        _listBrickManager.Add( go );
        return go;
    }

    public List<BallItemModel> ExportListBallItem()
    {
        List<BallItemModel> listModel = new List<BallItemModel>();

        // Only entries carrying BallItemScript are exported; bricks are left to ExportListBrick.
        for (int i = 0, nCount = _listBrickManager.Count; i < nCount; ++i)
        {
            BallItemScript script = _listBrickManager[i].GetComponent<BallItemScript>();
            if (script != null)
            {
                listModel.Add(script.Export());
            }
        }

        return listModel;
    }

    public List<BrickModel> ExportListBrick()
    {
        List<BrickModel> listModel = new List<BrickModel>();

        for (int i = 0, nCount = _listBrickManager.Count; i < nCount; ++i)
        {
            BrickScript script = _listBrickManager[i].GetComponent<BrickScript>();
            if (script != null)
            {
                listModel.Add(script.Export());
            }
        }

        return listModel;
    }

    public void ImportListBallItem(List<BallItemModel> listBallItem)
    {
        // Saved rows and columns are used as they are, with no MoveDown, so the restored layout
        // matches the exported one.
        for(int i = 0, nCount = listBallItem.Count; i < nCount; ++i)
        {
            BallItemModel model = listBallItem[i];
            GameObject obj = GetBallItem();
            obj.GetComponent<BallItemScript>().Row = model.Row;
            obj.GetComponent<BallItemScript>().Col = model.Col;
            SetPositionObject(obj, model.Row, model.Col);
        }
    }

    public void ImportListBrick(List<BrickModel> listBrick)
	{
        for (int i = 0, nCount = listBrick.Count; i < nCount; ++i)
        {
            BrickModel model = listBrick[i];

            GameObject obj = GetBrick();
            BrickScript brickScript = obj.GetComponent<BrickScript>();

            // The saved IndexColor is looked up in _listColor, so it must lie in 0 to 4, or the
            // lookup throws.
            brickScript.SetData(model.HP, model.Row, model.Col, _listColor[model.IndexColor], model.IndexColor);
            SetPositionObject(obj, model.Row, model.Col);
        }
    }
    #endregion
}
