/*
 * Slides an in-house ad panel down from above the screen over a dimming overlay, showing a game's
 * name and the full-size ad image, and opens that game's store page on download. Show must run
 * before either click handler, because it fills the name and store id used in the link and in
 * every analytics label.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PanelInhouseAds : MonoBehaviour
{
    /// <summary>
    /// Off-screen Y above the view; Show starts the panel here and Dismiss returns it here.
    /// </summary>
    private const int POS_Y = 1300;

    public GameObject _layerTouch;
    public Text _gameName;
    public Image _fullImg;

    private string _sGameName = string.Empty;
    private string _sLinkStore = string.Empty;

    public void OnDownloadClick()
    {
        SoundManager.GetInstance().PlayButtonClick();
        Application.OpenURL("market://details?id=" + _sLinkStore);
        GoogleAnalyticsV4.getInstance().LogEvent("Inhouse Ads", _sGameName + " Download", string.Empty, 0);
    }

    public void Show(InhouseAdsModel inhouseAdsModel)
    {
        _gameName.text = inhouseAdsModel.GameName;
        // Reassigned from the model on every Show, so the " Android" suffix below is added once,
        // not stacked on repeated shows; the on-screen name never gets the suffix.
        _sGameName = inhouseAdsModel.GameName;

        Texture2D sFullImg = AdsManager.GetInstance().TextureFullImage;
        _fullImg.sprite = Sprite.Create(sFullImg, new Rect(0, 0, sFullImg.width, sFullImg.height), Vector2.zero);

        _sGameName += " Android";

        _sLinkStore = inhouseAdsModel.LinkStore;

        // Alpha is zeroed first so the 0.6 fade always starts from transparent.
        _layerTouch.GetComponent<Image>().color = new Color(0, 0, 0, 0);
        _layerTouch.SetActive(true);
        _layerTouch.GetComponent<Image>().DOFade(0.6f, 0.5f);

        transform.localPosition = new Vector2(0, POS_Y);

        Sequence sequenceShow = DOTween.Sequence();
        // Overshoots to 40, then settles at 14.5, taking 0.8 seconds in all.
        sequenceShow.Append(transform.DOLocalMoveY(40, 0.4f));
        sequenceShow.Append(transform.DOLocalMoveY(14.5f, 0.4f));

        GoogleAnalyticsV4.getInstance().LogEvent("Inhouse Ads", _sGameName + " Show", string.Empty, 0);
    }

    public void OnCloseClick()
    {
        Dismiss();
        SoundManager.GetInstance().PlayButtonClick();
        GoogleAnalyticsV4.getInstance().LogEvent("Inhouse Ads", _sGameName + " Close Click", string.Empty, 0);
    }

    private void Dismiss()
    {
        // The overlay is deactivated only after its fade ends, so it stays visible while fading
        // out.
        _layerTouch.GetComponent<Image>().DOFade(0, 0.5f).OnComplete(delegate
        {
            _layerTouch.SetActive(false);
        });

        transform.DOLocalMoveY(POS_Y, 0.5f);
    }
}
