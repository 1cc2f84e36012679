/*
 * Drives the pause and game-over menu. It reads the saved sound flag on Start, toggles sound, and
 * forwards replay, rate, no-ads purchase and more-games actions. ShowSetting and ShowGameOver
 * share one Show animation and differ only in whether the resume button or the game-over text is
 * visible. Show slides the panel in from the left as a thin strip, stretches it to full height,
 * then pops each listed child in turn. Dismiss reverses this and hides the overlay last.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;

public class PanelSettingScript : MonoBehaviour
{
    public GameObject _layerTouch;
    public GameObject _iconSoundOff;
    public GameObject _resumeButton;
    public GameObject _gameoverText;
    public PanelMoreGame _panelMoreGame;

    private bool _bIsSoundOn;

    public List<Transform> _listObject;

    private const int POS_X_LEFT = -800;

    private void Start()
    {
        // Only the icon is updated here; SoundManager.AllowPlaySound is set in OnSoundClick.
        _bIsSoundOn = Utility.ConvertIntToBool(PlayerPrefs.GetInt(Constant.IsSoundOn));
        _iconSoundOff.SetActive(!_bIsSoundOn);
    }

    public void OnCloseClick()
    {
        Dismiss();
        SoundManager.GetInstance().PlayButtonClick();
        GoogleAnalyticsV4.instance.LogEvent("Button Click", "Resume", string.Empty, 0);
    }

    public void OnReplayClick()
    {
        Dismiss();
        SoundManager.GetInstance().PlayButtonClick();
        // Dismiss starts animating before the replay broadcast; listeners of Constant.MsgReplay
        // handle the restart.
        Messenger.Broadcast(Constant.MsgReplay);
        GoogleAnalyticsV4.instance.LogEvent("Button Click", "Replay", string.Empty, 0);
    }

    public void OnRateClick()
    {
        SoundManager.GetInstance().PlayButtonClick();
        GoogleAnalyticsV4.instance.LogEvent("Button Click", "Rate", string.Empty, 0);
        Application.OpenURL("market://details?id=YOUR_ID");
    }

    public void OnNoAdsClick()
    {
        SoundManager.GetInstance().PlayButtonClick();
        GoogleAnalyticsV4.instance.LogEvent("Button Click", "No Ads", string.Empty, 0);

        // The purchase is asynchronous; the outcome arrives later through Purchaser's
        // ProcessPurchase or OnPurchaseFailed, which broadcast Constant.MsgPurchaseSuccess.
        Purchaser.GetInstance().BuyProductID();
    }

    public void OnSoundClick()
    {
        _bIsSoundOn = !_bIsSoundOn;
        _iconSoundOff.SetActive(!_bIsSoundOn);
        PlayerPrefs.SetInt(Constant.IsSoundOn, Utility.ConvertBoolToInt(_bIsSoundOn));
        // The flag is set before the click plays, so turning sound off is silent and turning it on
        // plays the click.
        SoundManager.GetInstance().AllowPlaySound = _bIsSoundOn;
        SoundManager.GetInstance().PlayButtonClick();
        GoogleAnalyticsV4.instance.LogEvent("Button Click", "Sound", string.Empty, 0);
    }

    private void Show()
    {
        _layerTouch.SetActive(true);
        _layerTouch.GetComponent<Image>().DOFade(0.5f, 0.4f);

        // Starts 800 units left and squashed to 1% height.
        transform.localScale = new Vector2(1, 0.01f);
        transform.localPosition = new Vector2(POS_X_LEFT, 0);

        int nCount = _listObject.Count;
        for (int i = 0; i < nCount; i++)
        {
            // Children are hidden at scale zero until the panel has finished opening.
            _listObject[i].localScale = Vector3.zero;
        }

        // Show
        Sequence sequenceShow = DOTween.Sequence();
        sequenceShow.Append(transform.DOLocalMoveX(0, 0.2f));
        sequenceShow.Append(transform.DOScaleY(1, 0.2f).OnComplete(delegate
        {
            for (int j = 0; j < nCount; j++)
            {
                Sequence sequence = DOTween.Sequence();
                // Child j waits 0.05*j seconds, then grows to 1.2 and back to 1 over 0.4 seconds;
                // with five children the last starts 0.2 seconds after the first.
                sequence.Append(_listObject[j].transform.DOScale(new Vector2(1.2f, 1.2f), 0.2f).SetDelay(0.05f * j));
                sequence.Append(_listObject[j].transform.DOScale(Vector2.one, 0.2f));
            }
        }));
    }

    public void Dismiss()
    {
        int nCount = _listObject.Count;
        for (int i = 0; i < nCount; i++)
        {
            Sequence sequence = DOTween.Sequence();
            sequence.Append(_listObject[i].transform.DOScale(new Vector2(1.2f, 1.2f), 0.1f).SetDelay(0.05f * i));
            sequence.Append(_listObject[i].transform.DOScale(Vector2.zero, 0.1f));
        }

        // Dismiss
        Sequence sequenceDismiss = DOTween.Sequence();
        // The 0.4-second delay lets the child shrinks run first: child i ends at 0.05*i + 0.2
        // seconds, so children 0 to 4 are gone before the squash starts.
        sequenceDismiss.Append(transform.DOScaleY(0.01f, 0.2f).SetDelay(0.4f));
        // The overlay fades only after the panel has moved off to the left.
        sequenceDismiss.Append(transform.DOLocalMoveX(POS_X_LEFT, 0.1f).OnComplete(delegate {
            _layerTouch.GetComponent<Image>().DOFade(0, 0.1f).OnComplete(delegate {
                _layerTouch.SetActive(false);
            });
        }));
    }

    public void ShowSetting()
    {
        Show();
        _resumeButton.SetActive(true);
        _gameoverText.SetActive(false);
    }

    public void ShowGameOver()
    {
        Show();
        _resumeButton.SetActive(false);
        _gameoverText.SetActive(true);
    }

    public void OnMoreGameClick()
    {
        // The More Game panel starts showing while this panel dismisses, so both animate at once.
        _panelMoreGame.Show();
        Dismiss();
        SoundManager.GetInstance().PlayButtonClick();
    }
}
