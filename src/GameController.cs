/*
 * Runs a ball-launching brick game. It loads or starts a round, lets the player aim by dragging,
 * fires every ball in turn, and gathers the balls back before the next brick wave. The drag
 * handlers show an aiming arrow and work out a target point, and OnEndDrag passes that point to
 * DelayToFireBall, which gives each ball a velocity through MoveScript. Messenger callbacks report
 * balls reaching the bottom; once every ball has reported, SyncAllBall collects picked-up items,
 * starts a wave and turns aiming back on through _bFireFinish. Export takes a snapshot after each
 * start and wave, and that snapshot is written to a binary file on pause or destroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using DG.Tweening;

public class GameController : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    private const string BALL_PREFAB = "Prefab/Ball";

    public Transform _arrow;
    public Transform _pointArrow;
    public Transform _touchArrow;
    public Transform _ballLayer;
    public BrickManager _brickManager;
    public Text _numberBallTxt;

    //constant
    private const float LIMIT_POS_X = 375f;
    /// <summary>
    /// Aim rays that hit a wall below this local y are clamped to (±LIMIT_POS_X, LIMIT_POS_Y),
    /// which limits how flat a shot can be.
    /// </summary>
    private const float LIMIT_POS_Y = -232f;
    /// <summary>
    /// Height of the launch line; balls and collected ball items are moved to this y.
    /// </summary>
    private const int DEFAULT_BALL_POS_Y = -318;

    //variables
    private List<GameObject> _listBall = new List<GameObject>(10);
    /// <summary>
    /// Items picked up during a shot; each one becomes a new ball after all balls have returned.
    /// </summary>
    private List<GameObject> _listBallItem = new List<GameObject>(3);

    private Vector2 _pointBeginDrag;
    private Vector2 _pointDrag;
    private Vector2 _vectorA;
    private Vector2 _vectorB;
    /// <summary>
    /// Launch point for every ball; its x follows wherever the first returning ball lands.
    /// </summary>
    private Vector2 _positionFirstBall = Vector2.zero;
    private Vector2 _deltaRange;
    private Vector2 _vectorColideRaycast;

    private bool _bIsGameOver;
    /// <summary>
    /// Input gate: true while the player may aim, false from release until every ball has reported
    /// the bottom.
    /// </summary>
    private bool _bFireFinish = true;
    private bool _bOverLimit;
    private bool _bIsLeft;
    private SaveGame _saveGame;
    private TypeMode _eModeGame;

    /// <summary>
    /// Number of balls that have reported reaching the bottom during the current shot; OnEndDrag
    /// resets it.
    /// </summary>
    private int _nCountFinishBall;
    private int _nPlayerBall;
    private int _nScore;

    /// <summary>
    /// Listeners are removed again in OnDestroy; LoadGame then starts or imports a game after a 0.2
    /// second delay.
    /// </summary>
    void Start () {

        Messenger.AddListener(Constant.MsgGameOver, OnGameOver);
        Messenger.AddListener(Constant.MsgReplay, OnReplay);
        Messenger.AddListener<GameObject>(Constant.MsgColideBot, SyncAllBall);
        Messenger.AddListener<GameObject>(Constant.MsgGetBallItem, GetBallItem);
        Messenger.AddListener<GameObject>(Constant.MsgGetBallWhenColideBot, GetBallItemWhenColideBot);

        //start
        LoadGame();
    }

    IEnumerator DelayToStart()
    {
        yield return new WaitForSeconds(0.2f);
        OnGameStart();
    }

    /// <summary>
    /// Balls, pending items and bricks are cleared first because OnGameStart adds new balls on top
    /// of whatever _listBall still holds.
    /// </summary>
    void OnReplay()
    {
        for (int i = 0; i < _listBall.Count; ++i)
        {
            Destroy(_listBall[i]);
        }
        _listBall.Clear();

        for (int i = 0; i < _listBallItem.Count; ++i)
        {
            Destroy(_listBallItem[i]);
        }
        _listBallItem.Clear();
        _brickManager.ClearAllBrick();
        OnGameStart();
    }

    /// <summary>
    /// The mode sets the starting score and ball count in OnGameStart, so the change takes effect
    /// through a full replay.
    /// </summary>
    public void ChangeMode(TypeMode eMode)
    {
        _eModeGame = eMode;
        OnReplay();
    }

    /// <summary>
    /// Saves the last Export snapshot, not the live state, after the listeners are removed.
    /// </summary>
    private void OnDestroy()
    {
        Messenger.RemoveListener(Constant.MsgGameOver, OnGameOver);
        Messenger.RemoveListener(Constant.MsgReplay, OnReplay);
        Messenger.RemoveListener<GameObject>(Constant.MsgColideBot, SyncAllBall);
        Messenger.RemoveListener<GameObject>(Constant.MsgGetBallItem, GetBallItem);
        Messenger.RemoveListener<GameObject>(Constant.MsgGetBallWhenColideBot, GetBallItemWhenColideBot);

        SaveGame();
    }

    /// <summary>
    /// The snapshot is taken with IsGameOver true, so the next LoadGame starts a fresh game instead
    /// of importing this one.
    /// </summary>
    public void OnGameOver()
    {
        _brickManager.ClearAllBrick();
        _bIsGameOver = true;
        _saveGame = Export();
    }

    void CreateBall(int nBonusBall)
    {
        for (int i = 0; i < nBonusBall; ++i)
        {
            AddBall();
        }
    }

    void GetBallItem(GameObject ballItem)
    {
        ballItem.transform.DOLocalMoveY(DEFAULT_BALL_POS_Y, 0.2f);
        _listBallItem.Add(ballItem);
    }

    /// <summary>
    /// The item count is read before the list is cleared, and one ball is created per item; each
    /// item tweens to the launch point and is destroyed when the tween completes. The label update
    /// reads _listBall[0], so at least one ball must exist.
    /// </summary>
    void CollectBallItem()
    {
        int nBallItem = _listBallItem.Count;
        for (int i = 0; i < nBallItem; ++i)
        {
            GameObject ballItem = _listBallItem[i];
            ballItem.transform.DOLocalMove(_positionFirstBall, 0.3f).OnComplete(() =>
            {
                Destroy(ballItem);
            });
        }

        _listBallItem.Clear();

        CreateBall(nBallItem);
        SetDataBallText(_listBall.Count, _listBall[0].transform.localPosition.x);
    }

    /// <summary>
    /// The interstitial check and the score report run before the reset, so they use the previous
    /// game's score. StopAllCoroutines cancels a firing sequence that may still be running.
    /// </summary>
    void OnGameStart()
    {
        if (_nScore > 10)
        {
            AdsManager.GetInstance().RequestInterstitial();
        }

        StopAllCoroutines();
        _positionFirstBall = new Vector2(0,DEFAULT_BALL_POS_Y);
        GameCenter.GetInstance().ReportScore(_nScore, _eModeGame);
        _bIsGameOver = false;
        _bFireFinish = true;
        _nPlayerBall = 1;

        // The score also serves as the starting ball count: BALL_1 gives 1 ball and BALL_25 gives
        // 25. Any other mode leaves _nScore unchanged.
        switch (_eModeGame)
        {
            case TypeMode.BALL_1:
                _nScore = 1;
                break;
            case TypeMode.BALL_25:
                _nScore = 25;
                break;
        }

        Messenger.Broadcast<int>(Constant.MsgNotifyScore, _nScore);
        CreateBall(_nScore);
        _numberBallTxt.text = "X " + _listBall.Count;
        _numberBallTxt.gameObject.SetActive(true);
        _brickManager.CreateNewWaveBrick(_nScore);
        SetDataBallText(_listBall.Count, _listBall[0].transform.localPosition.x);
        _saveGame = Export();
        GoogleAnalyticsV4.instance.LogEvent("MainGame", "Start Game : " + _eModeGame, string.Empty, 0);

        if (GameStartCallback != null)
        {
            GameStartCallback();
        }
    }

    /// <summary>
    /// Raised in Import with the restored mode, before balls and bricks are rebuilt.
    /// </summary>
    public delegate void AfterImport(TypeMode eMode);

    public event AfterImport AfterImportCallback;

    public delegate void GameStart();

    /// <summary>
    /// Raised at the end of OnGameStart, after balls, bricks and the snapshot are ready.
    /// </summary>
    public event GameStart GameStartCallback;

    /// <summary>
    /// An item that reaches the bottom tweens to the launch point, and its ball is added only when
    /// the tween completes, so the count label changes at that moment.
    /// </summary>
    void GetBallItemWhenColideBot(GameObject ballItem)
    {
        ballItem.transform.DOLocalMove(_positionFirstBall, 0.3f).OnComplete(() =>
        {
            Destroy(ballItem);
            CreateBall(1);
            _numberBallTxt.text = "X " + _listBall.Count;
        });
    }

    /// <summary>
    /// Clamps the label's x to [-330, 330] and keeps its y; for example, a ball at x=360 puts the
    /// label at x=330.
    /// </summary>
    void SetDataBallText(int nBall, float nPosX)
    {
        _numberBallTxt.gameObject.SetActive(true);
        _numberBallTxt.text = "X " + nBall;
        float nPosY = _numberBallTxt.transform.localPosition.y;

        nPosX = nPosX < -330 ? -330 : nPosX;
        nPosX = nPosX > 330 ? 330 : nPosX;

        _numberBallTxt.transform.localPosition = new Vector3(nPosX, nPosY, 0);
    }

    /// <summary>
    /// The score doubles as the wave number passed to the brick manager; the snapshot is refreshed
    /// after the wave is created.
    /// </summary>
    void StartNewWave()
    {
        ++_nScore;
        Messenger.Broadcast<int>(Constant.MsgNotifyScore, _nScore);
        _brickManager.CreateNewWaveBrick(_nScore);
        _saveGame = Export();
    }

    /// <summary>
    /// The first ball to arrive fixes the new launch x and snaps onto the launch line there; later
    /// balls tween to that point. When the count equals the ball total, items are collected at the
    /// new launch point before the next wave, and aiming is then enabled again.
    /// </summary>
    void SyncAllBall(GameObject ball)
    {
        ++_nCountFinishBall;
        if (_nCountFinishBall == 1)
        {
            _positionFirstBall = new Vector2(ball.transform.localPosition.x, DEFAULT_BALL_POS_Y);
            ball.transform.localPosition = _positionFirstBall;
        }
        else
        {
            ball.transform.DOLocalMove(_positionFirstBall, 0.2f);
        }
        if (_nCountFinishBall == _listBall.Count)
        {
            CollectBallItem();
            StartNewWave();
            _bFireFinish = true;
        }
    }

    /// <summary>
    /// The prefab is loaded from Resources on each call; the ball is placed at the current launch
    /// point and named after its index.
    /// </summary>
    void AddBall()
    {
        GameObject ball = Instantiate<GameObject>(Resources.Load<GameObject>(BALL_PREFAB));
        ball.transform.SetParent(_ballLayer);
        ball.transform.localScale = Vector3.one;
        ball.transform.localPosition = _positionFirstBall;
        ball.name = "Ball " + _listBall.Count;

        _listBall.Add(ball);
    }

    /// <summary>
    /// The arrows are anchored at the first ball and the touch arrow at the press point, all in
    /// this transform's local space.
    /// </summary>
    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!_bFireFinish)
        {
            return;
        }

        _pointBeginDrag = transform.InverseTransformPoint(eventData.position);
        _touchArrow.localPosition = transform.InverseTransformPoint(eventData.position);

        Vector3 vPosition = _listBall[0].transform.localPosition;
        _pointArrow.localPosition = vPosition;
        _arrow.localPosition = vPosition;

        _arrow.gameObject.SetActive(true);
        _pointArrow.gameObject.SetActive(true);
        _touchArrow.gameObject.SetActive(true);

        _bOverLimit = false;
    }

    /// <summary>
    /// Rotates the arrows by the angle between the drag vector and a vertical reference, with the
    /// quadrant from Utility setting sign and offset. It then casts a ray of length 4000 from the
    /// first ball along the drag direction against the Wall layer and sizes the arrow to the hit
    /// distance.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
        if (!_bFireFinish)
        {
            return;
        }

        // Cleared on every drag event so the flag reflects only the latest aim.
        _bOverLimit = false;

        _pointDrag = transform.InverseTransformPoint(eventData.position);
        if (_pointBeginDrag == _pointDrag)
        {
            return;
        }

        Quarter eQuarter = Utility.CalcuateQuater(_pointBeginDrag, _pointDrag);
        _vectorA = new Vector2(0f, _pointBeginDrag.y+10);
        _vectorB = new Vector2(_pointDrag.x - _pointBeginDrag.x, _pointDrag.y - _pointBeginDrag.y);

        float angle = Utility.CalculateAngel(_vectorA, _vectorB);
        switch (eQuarter)
        {
            case Quarter.Quarter1:
                angle = -angle;
                break;
            case Quarter.Quarter2:
                angle = -180 + angle;
                break;
            case Quarter.Quarter3:
                angle = 180 - angle;
                break;
            case Quarter.Quarter4:
                break;
        }

        _touchArrow.localEulerAngles = new Vector3(0, 0, angle);

        RaycastHit2D hit = Physics2D.Raycast(_listBall[0].transform.position, _vectorB, 4000, LayerMask.GetMask("Wall"));
        if(hit.collider != null)
        {
            Vector2 posWall = transform.InverseTransformPoint(hit.point);
            // A hit below the limit swaps the aim for the left or right limit corner, depending on
            // which side of the ball the hit lies. For example, a hit at x=-200 with the ball at
            // x=0 aims at (-375, -232). The angle is then measured from straight up to that corner
            // and multiplied by +1 on the left and -1 on the right.
            if (posWall.y < LIMIT_POS_Y) // raycast to line
            {
                _bOverLimit = true;
                _bIsLeft = posWall.x < _listBall[0].transform.localPosition.x ? true : false;
                _pointDrag = _bIsLeft ? new Vector2(-LIMIT_POS_X, LIMIT_POS_Y) : new Vector2(LIMIT_POS_X, LIMIT_POS_Y);

                _vectorB = new Vector2(_pointDrag.x - _listBall[0].transform.localPosition.x, _pointDrag.y - _listBall[0].transform.localPosition.y);
                int nIndex = _bIsLeft ? 1 : -1;
                angle = Utility.CalculateAngel(new Vector2(0, 1), _vectorB) * nIndex;

                _vectorColideRaycast = new Vector2(_pointDrag.x - _listBall[0].transform.localPosition.x, _pointDrag.y - _listBall[0].transform.localPosition.y);
            }
            else
            {
                _vectorColideRaycast = new Vector2(posWall.x - _listBall[0].transform.localPosition.x, posWall.y - _listBall[0].transform.localPosition.y);
            }

            float length = Utility.CalculateLength(_vectorColideRaycast);
            _arrow.GetComponent<RectTransform>().sizeDelta = new Vector2(4, length);
        }

        // If the ray hits nothing, the arrow keeps the length from the previous drag event.
        _arrow.localEulerAngles = _pointArrow.localEulerAngles = new Vector3(0,0,angle);
    }

    /// <summary>
    /// The target is the clamped corner when over the limit; otherwise it is the ball position plus
    /// the drag delta, so the shot follows the drag direction. For example, a ball at (0,-318) and
    /// a drag from (10,0) to (60,100) give the target (50,-218).
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {
        if (!_bFireFinish)
        {
            return;
        }

        Vector2 vCurrent = _listBall[0].transform.localPosition;

        _pointArrow.gameObject.SetActive(false);
        _arrow.gameObject.SetActive(false);
        _touchArrow.gameObject.SetActive(false);

        Vector2 pointB;
        if (_bOverLimit)
        {
            pointB = _bIsLeft ? new Vector2(-LIMIT_POS_X, LIMIT_POS_Y) : new Vector2(LIMIT_POS_X, LIMIT_POS_Y);
        }
        else
        {
            _deltaRange = new Vector2(_pointDrag.x - _pointBeginDrag.x, _pointDrag.y - _pointBeginDrag.y);
            pointB = new Vector2(_deltaRange.x + vCurrent.x, _deltaRange.y + vCurrent.y);
        }
        _nCountFinishBall = 0;
        _bFireFinish = false;
        StartCoroutine("DelayToFireBall", pointB);
    }

    /// <summary>
    /// Fires the balls 0.08 seconds apart, each aimed from its own position at the same target,
    /// while the label counts down the balls not yet fired. The count is fixed when the sequence
    /// begins.
    /// </summary>
    IEnumerator DelayToFireBall(Vector2 pointB)
    {
        int nCount = _listBall.Count;
        int nBall = nCount;
        for (int i = 0; i < nCount; ++i)
        {
            Vector2 curPosition = _listBall[i].transform.localPosition;
            _listBall[i].GetComponent<MoveScript>().CalcualteAB(curPosition, pointB);
            --nBall;
            _numberBallTxt.text = "X " + nBall;
            yield return new WaitForSeconds(0.08f);
        }

        _numberBallTxt.gameObject.SetActive(false);
    }

    /// <summary>
    /// Bricks and ball items come from BrickManager, and PosX lets Import restore the launch x.
    /// </summary>
    SaveGame Export()
    {
        return new SaveGame()
        {
            Score = this._nScore,
            NumberBall = _listBall.Count,
            ListBallItem = _brickManager.ExportListBallItem(),
            ListBrick = _brickManager.ExportListBrick(),
            PosX = _positionFirstBall.x,
            IsGameOver = _bIsGameOver,
            ModeGame = _eModeGame
        };
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            SaveGame();
        }
    }

    /// <summary>
    /// Overwrites the file each time with the last snapshot taken by Export.
    /// </summary>
    void SaveGame()
    {
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(Application.persistentDataPath + "/savedGames.abc");
        bf.Serialize(file, _saveGame);
        file.Close();
    }

    /// <summary>
    /// A file that fails to deserialize becomes null and is handled like a finished game, so a new
    /// game starts; an unfinished saved game is imported instead.
    /// </summary>
    void LoadGame()
    {
        if (File.Exists(Application.persistentDataPath + "/savedGames.abc"))
        {
            Debug.Log("Load Game");
            BinaryFormatter bf = new BinaryFormatter();
            FileStream file = File.Open(Application.persistentDataPath + "/savedGames.abc", FileMode.Open);
            try
            {
                _saveGame = (SaveGame)bf.Deserialize(file);
            }
            catch (System.Exception)
            {
                _saveGame = null;
            }
            file.Close();

            if (_saveGame == null || _saveGame.IsGameOver)
            {
                StartCoroutine("DelayToStart");
            }
            else
            {
                StartCoroutine("DelayToImport");
            }
        }
        else
        {
            Debug.Log("New Game");
            StartCoroutine("DelayToStart");
        }
    }

    IEnumerator DelayToImport()
    {
        yield return new WaitForSeconds(0.2f);
        Import();
    }

    /// <summary>
    /// Restores score, mode, launch x, ball count, items and bricks. It adds balls without clearing
    /// _listBall, which relies on it running only from the load path at start-up.
    /// </summary>
    void Import()
    {
        _nScore = _saveGame.Score;
        _eModeGame = _saveGame.ModeGame;
        if (AfterImportCallback != null)
        {
            AfterImportCallback(_eModeGame);
        }
        Messenger.Broadcast<int>(Constant.MsgNotifyScore, _nScore);
        _positionFirstBall = new Vector2(_saveGame.PosX, DEFAULT_BALL_POS_Y);
        CreateBall(_saveGame.NumberBall);
        _brickManager.ImportListBallItem(_saveGame.ListBallItem);
        _brickManager.ImportListBrick(_saveGame.ListBrick);
        SetDataBallText(_listBall.Count, _saveGame.PosX);
    }
}
