/*
 * Slides a list of other games up from below over a dimming overlay. Each game button plays the
 * click sound, opens a Google Play market link and logs a "More Game" analytics event under that
 * game's label. The settings panel opens it through Show, and within this class only OnCloseClick
 * leads to Dismiss.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PanelMoreGame : MonoBehaviour
{
    /// <summary>
    /// Off-screen Y below the view; Show starts here and Dismiss slides back here.
    /// </summary>
    private const int POS_Y = -1100;

    public GameObject _layerTouch;

    public void Show()
    {
        _layerTouch.SetActive(true);

        // Alpha is reset to 0 so the fade to 0.6 starts from transparent, even if an earlier fade
        // left the Image at another value.
        _layerTouch.GetComponent<Image>().color = new Color(0, 0, 0, 0);
        _layerTouch.GetComponent<Image>().DOFade(0.6f, 0.5f);

        transform.localPosition = new Vector3(0, POS_Y, 0);

        Sequence sequenceShow = DOTween.Sequence();
        // Rises past rest to 50, then settles at 0; the two 0.25-second steps match the 0.5-second
        // overlay fade.
        sequenceShow.Append(transform.DOLocalMoveY(50, 0.25f));
        sequenceShow.Append(transform.DOLocalMoveY(0,0.25f));
    }

    private void Dismiss()
    {
        // The layer is switched off only after the fade completes.
        _layerTouch.GetComponent<Image>().DOFade(0, 0.5f).OnComplete(delegate
        {
            _layerTouch.SetActive(false);
        });

        transform.DOLocalMoveY(POS_Y, 0.5f);
    }

    public void OnCloseClick()
    {
        Dismiss();
        SoundManager.GetInstance().PlayButtonClick();
    }

    public void On1010Click()
    {
        // All six store buttons open the same link and differ only in the analytics label they
        // log.
        Application.OpenURL("market://details?id=YOUR_ID");
        SoundManager.GetInstance().PlayButtonClick();
        GoogleAnalyticsV4.getInstance().LogEvent("More Game", "1010", string.Empty, 0);
    }

    public void On2048Click()
    {
        Application.OpenURL("market://details?id=YOUR_ID");
        SoundManager.GetInstance().PlayButtonClick();
        GoogleAnalyticsV4.getInstance().LogEvent("More Game", "2048", string.Empty, 0);
    }

    public void OnSolitaireClick()
    {
        Application.OpenURL("market://details?id=YOUR_ID");
        SoundManager.GetInstance().PlayButtonClick();
        GoogleAnalyticsV4.getInstance().LogEvent("More Game", "Solitaire", string.Empty, 0);
    }

    public void OnMakeHexaClick()
    {
        Application.OpenURL("market://details?id=YOUR_ID");
        SoundManager.GetInstance().PlayButtonClick();
        GoogleAnalyticsV4.getInstance().LogEvent("More Game", "Make Hexa", string.Empty, 0);
    }

    public void OnBlockPuzzleQuestClick()
    {
        Application.OpenURL("market://details?id=YOUR_ID");
        SoundManager.GetInstance().PlayButtonClick();
        GoogleAnalyticsV4.getInstance().LogEvent("More Game", "Block Puzzle Quest", string.Empty, 0);
    }

    public void OnHexBlockPuzzleClick()
    {
        Application.OpenURL("market://details?id=YOUR_ID");
        SoundManager.GetInstance().PlayButtonClick();
        // The logged label is "Hexa Block Puzzle Quest", which differs from the method's name.
        GoogleAnalyticsV4.getInstance().LogEvent("More Game", "Hexa Block Puzzle Quest", string.Empty, 0);
    }
}
