/*
 * Drives the game's main menu. On startup it subscribes to the game controller and to Messenger
 * broadcasts. It keeps the score and per-mode record labels in sync, and it stores records and
 * counters in PlayerPrefs. A mode change arrives either as a broadcast from the mode picker or
 * through the controller's import callback. Both paths set _eTypeMode, which picks the PlayerPrefs
 * key that records are read from and written to. Every listener added in Awake and Start is
 * removed again in OnDestroy, so subscriptions must be added and removed in pairs.
 */
using DG.Tweening;
using Firebase.Messaging;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MainGameScene : MonoBehaviour
{
    /// <summary>
    /// Number of game starts between rate prompts; GameStartCallback resets its counter once it
    /// reaches this value.
    /// </summary>
    private const int LIMIT_SHOW_RATE = 9;

    public PanelSettingScript _panelSetting;
    public PanelTutorialScript _panelTutorial;
    public ModeChoseLayer _modeChoseLayer;
    public Text _bestScore;
    public Text _currentScore;
    /// <summary>
    /// Record for the current mode held in memory; Start seeds it from the single-ball key, and it
    /// is reloaded whenever the mode changes.
    /// </summary>
    private int _nBestScore;
    public Text _modeContent;
    public GameController _mainGameController;
    public Text _descriptTxt;
    /// <summary>
    /// Selects which PlayerPrefs key SetBestScore and GetBestScore use.
    /// </summary>
    private TypeMode _eTypeMode;
    public PanelRateScript _panelRate;
    public GameObject _panelMoreGame;
    public PanelInhouseAds _panelInhouseAds;

    private void Awake()
    {
        Application.targetFrameRate = 60;

        _mainGameController.AfterImportCallback += AfterImportCallback;
        _mainGameController.GameStartCallback += GameStartCallback;
        FirebaseMessaging.TokenReceived += OnTokenReceived;
        FirebaseMessaging.MessageReceived += OnMessageReceived;
    }

    protected void Start()
    {
        Screen.fullScreen = false;
        Messenger.AddListener(Constant.MsgPurchaseSuccess, OnPurchaseSuccess);
        Messenger.AddListener(Constant.MsgGameOver, OnGameOver);
        Messenger.AddListener<int>(Constant.MsgNotifyScore, IncreaseScore);
        Messenger.AddListener<TypeMode>(Constant.MsgChoseMode, AfterChoseMode);
        Messenger.AddListener<InhouseAdsModel>(Constant.MsgShowInhouseAds, ShowInhouseAds);

        SoundManager.GetInstance().Preload();
        Purchaser.GetInstance();

        bool isSoundOn = Utility.ConvertIntToBool(PlayerPrefs.GetInt(Constant.IsSoundOn));
        SoundManager.GetInstance().AllowPlaySound = isSoundOn;

        if (!PlayerPrefs.HasKey(Constant.IsFirstTime))
        {
            // The flag is stored before the tutorial opens and only its presence is checked, so
            // the tutorial appears on the first launch only.
            PlayerPrefs.SetString(Constant.IsFirstTime, "add");
            _panelTutorial.Show();
        }

        if (!PlayerPrefs.HasKey(Constant.BestScore))
        {
            // With no stored record the in-memory record starts at 1, but nothing is written until
            // a score is notified.
            _nBestScore = 1;
        }
        else
        {
            _nBestScore = PlayerPrefs.GetInt(Constant.BestScore);
        }
        // Only the key's existence matters here, so the value OnPurchaseSuccess stores makes no
        // difference.
        if (PlayerPrefs.HasKey(Constant.IsRemoveAds))
        {
            AdsManager.GetInstance().AllowShowAds = false;
        }

        if (!PlayerPrefs.HasKey(Constant.CountRate))
        {
            // Seeds the start counter that GameStartCallback increments.
            PlayerPrefs.SetInt(Constant.CountRate, 0);
        }

        AdsManager.GetInstance();
        GameCenter.GetInstance().LoginGameCenter();
    }

    protected void OnDestroy()
    {
        Messenger.RemoveListener(Constant.MsgPurchaseSuccess, OnPurchaseSuccess);
        Messenger.RemoveListener(Constant.MsgGameOver, OnGameOver);
        Messenger.RemoveListener<int>(Constant.MsgNotifyScore, IncreaseScore);
        Messenger.RemoveListener<TypeMode>(Constant.MsgChoseMode, AfterChoseMode);
        Messenger.RemoveListener<InhouseAdsModel>(Constant.MsgShowInhouseAds, ShowInhouseAds);

        _mainGameController.AfterImportCallback -= AfterImportCallback;
        _mainGameController.GameStartCallback -= GameStartCallback;
        FirebaseMessaging.TokenReceived -= OnTokenReceived;
        FirebaseMessaging.MessageReceived -= OnMessageReceived;
    }

    private void IncreaseScore(int nScore)
    {
        _currentScore.text = $"Score: {nScore}";
        // Keeps the larger of score and record: a score of 12 against a record of 10 gives 12,
        // while a score of 5 keeps 10.
        _nBestScore = (nScore > _nBestScore) ? nScore : _nBestScore;
        _bestScore.text = $"Record: {_nBestScore}";
        // The record is written on every score notification, even when it did not change, under
        // the current mode's key.
        SetBestScore(_nBestScore);
    }

    private void SetBestScore(int nScore)
    {
        // Modes other than BALL_1 and BALL_25 are not persisted.
        switch (_eTypeMode)
        {
            case TypeMode.BALL_1:
                PlayerPrefs.SetInt(Constant.BestScore, nScore);
                break;

            case TypeMode.BALL_25:
                PlayerPrefs.SetInt(Constant.BestScore25, nScore);
                break;
        }
    }

    private int GetBestScore()
    {
        switch (_eTypeMode)
        {
            case TypeMode.BALL_1:
                return PlayerPrefs.GetInt(Constant.BestScore);

            case TypeMode.BALL_25:
                return PlayerPrefs.GetInt(Constant.BestScore25);
        }

        // Any other mode reads as a record of 0.
        return 0;
    }

    public void OnHelpClick()
    {
        SoundManager.GetInstance().PlayButtonClick();
        // The help button opens the rate panel.
        _panelRate.Show();

        GoogleAnalyticsV4.instance.LogEvent("Button Click", "Help", string.Empty, 0);
    }

    public void OnLeaderboardClick()
    {
        SoundManager.GetInstance().PlayButtonClick();
        GoogleAnalyticsV4.instance.LogEvent("Button Click", "Show Android Game", string.Empty, 0);

        Application.OpenURL("https://play.google.com/store/apps/developer?id=Sample+Developer");
    }

    public void OnSettingClick()
    {
        _panelSetting.ShowSetting();
        SoundManager.GetInstance().PlayButtonClick();

        GoogleAnalyticsV4.instance.LogEvent("Button Click", "Setting", string.Empty, 0);
    }

    private void OnGameOver()
    {
        Debug.Log("Game Over");
        // The coroutine is started by name, so renaming DelayToGameOver breaks this call without a
        // compile error; the sound plays at once, while the panel waits one second.
        StartCoroutine("DelayToGameOver");
        SoundManager.GetInstance().PlayGameOver();
    }

    private IEnumerator DelayToGameOver()
    {
        yield return new WaitForSeconds(1.0f);
        _panelSetting.ShowGameOver();
    }

    private void OnPurchaseSuccess()
    {
        // Persisting the key makes Start disable ads on later launches.
        PlayerPrefs.SetInt(Constant.IsRemoveAds, 111);
        AdsManager.GetInstance().AllowShowAds = false;
        AdsManager.GetInstance().HideBanner();
    }

    public void OnModeClick()
    {
        _modeChoseLayer.Show();
    }

    private void AfterChoseMode(TypeMode eMode)
    {
        _eTypeMode = eMode;
        // The new mode's record is read before the replay notifies its first score.
        _nBestScore = GetBestScore();

        string content = string.Empty;
        string description = string.Empty;
        switch (eMode)
        {
            case TypeMode.BALL_1:
                content = "Ball X 1";
                description = "Start game with 1 ball mode";
                break;

            case TypeMode.BALL_25:
                content = "Ball X 25";
                description = "Start game with 25 ball mode";
                break;
        }

        _modeContent.text = content;
        // The controller switches modes here, while this scene only updates its own labels.
        _mainGameController.ChangeMode(eMode);
        _descriptTxt.text = description;

        _descriptTxt.gameObject.SetActive(true);
        // Alpha is reset to zero so the description fades in from invisible each time; the text
        // object is hidden again once the fade out completes.
        _descriptTxt.color = new Color(1, 1, 1, 0);
        Sequence mySequence = DOTween.Sequence();
        mySequence.Append(_descriptTxt.DOFade(1, 1.0f));
        mySequence.Append(_descriptTxt.DOFade(0, 1.0f).SetDelay(1).OnComplete(() =>
        {
            _descriptTxt.gameObject.SetActive(false);
        }));

        _nBestScore = GetBestScore();
        _bestScore.text = $"Record: {_nBestScore}";
    }

    /// <summary>
    /// Runs when the controller reports an imported mode; unlike AfterChoseMode, it only updates
    /// the label and the record, without calling ChangeMode or animating.
    /// </summary>
    private void AfterImportCallback(TypeMode eMode)
    {
        string content = string.Empty;
        switch (eMode)
        {
            case TypeMode.BALL_1:
                content = "Ball X 1";
                break;

            case TypeMode.BALL_25:
                content = "Ball X 25";
                break;
        }

        _modeContent.text = content;
        _eTypeMode = eMode;

        _nBestScore = GetBestScore();
        _bestScore.text = $"Record: {_nBestScore}";
    }

    private void GameStartCallback()
    {
        int nValue = PlayerPrefs.GetInt(Constant.CountRate);
        nValue++;
        // With the stored counter at 8, this start makes it 9, shows the rate panel unless
        // AllowShowRate exists, and stores 0, so the prompt comes every ninth start.
        if (nValue >= LIMIT_SHOW_RATE)
        {
            if (!PlayerPrefs.HasKey(Constant.AllowShowRate))
                _panelRate.Show();
        }
        nValue = (nValue >= LIMIT_SHOW_RATE) ? 0 : nValue;
        PlayerPrefs.SetInt(Constant.CountRate, nValue);
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        // Only resumes are handled.
        if (pauseStatus)
            return;

        // No interstitial is requested while the settings, more-games or in-house ads panel is
        // open.
        if (_panelSetting.gameObject.activeInHierarchy || _panelMoreGame.activeInHierarchy || _panelInhouseAds.gameObject.activeInHierarchy)
            return;

        // The first resume only records that the game has been played; interstitials are requested
        // from the second resume on.
        if (!PlayerPrefs.HasKey(Constant.PlayedGame))
        {
            PlayerPrefs.SetString(Constant.PlayedGame, "OK");
            return;
        }

        AdsManager.GetInstance().RequestInterstitial();
    }

    public void OnTokenReceived(object sender, TokenReceivedEventArgs token)
    {
    }

    public void OnMessageReceived(object sender, MessageReceivedEventArgs e)
    {
    }

    private void ShowInhouseAds(InhouseAdsModel model)
    {
        // Broadcasts carry the model straight through to the panel.
        _panelInhouseAds.Show(model);
    }
}
