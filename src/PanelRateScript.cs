/*
 * Slides a rate prompt up from below over a dimming overlay and records the player's answer. Ok
 * and No both save "Success" under Constant.AllowShowRate, and Ok also opens the store page. Later
 * saves nothing, so it leaves that key as it was.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PanelRateScript : MonoBehaviour
{
    private const int POS_Y = -900;

    public GameObject _layerTouch;

    public void Show()
    {
        _layerTouch.SetActive(true);
        // The overlay alpha is not reset here, so the fade starts from the Image's current alpha;
        // after an earlier Dismiss that is 0.
        _layerTouch.GetComponent<Image>().DOFade(0.6f, 0.5f);

        // Starts 900 units below, then overshoots to 50 before resting at 0.
        transform.localPosition = new Vector2(0, POS_Y);

        Sequence sequenceShow = DOTween.Sequence();
        sequenceShow.Append(transform.DOLocalMoveY(50, 0.25f));
        sequenceShow.Append(transform.DOLocalMoveY(0, 0.25f));
    }

    private void Dismiss()
    {
        _layerTouch.GetComponent<Image>().DOFade(0, 0.5f).OnComplete(delegate
        {
            _layerTouch.SetActive(false);
        });

        transform.DOLocalMoveY(POS_Y, 0.5f);
    }

    public void OnOkClick()
    {
        Dismiss();
        SoundManager.GetInstance().PlayButtonClick();
        PlayerPrefs.SetString(Constant.AllowShowRate, "Success");
        Application.OpenURL("market://details?id=com.inhouse.brickbreaker2");
        GoogleAnalyticsV4.getInstance().LogEvent("Rate", "Ok Click", string.Empty, 0);
    }

    public void OnNoClick()
    {
        Dismiss();
        SoundManager.GetInstance().PlayButtonClick();
        PlayerPrefs.SetString(Constant.AllowShowRate, "Success");
        GoogleAnalyticsV4.getInstance().LogEvent("Rate", "No Click", string.Empty, 0);
    }

    public void OnLaterClick()
    {
        Dismiss();
        SoundManager.GetInstance().PlayButtonClick();
        // No PlayerPrefs write here, unlike Ok and No.
        GoogleAnalyticsV4.getInstance().LogEvent("Rate", "Later Click", string.Empty, 0);
    }
}
