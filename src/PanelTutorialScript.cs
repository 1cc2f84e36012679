/*
 * Shows and hides a tutorial overlay by toggling its layer directly, with no animation; closing
 * also plays the click sound.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PanelTutorialScript : MonoBehaviour
{
    public GameObject _layerTouch;

    public void Show()
    {
        _layerTouch.SetActive(true);
    }

    private void Dismiss()
    {
        _layerTouch.SetActive(false);
    }

    public void OnCloseClick()
    {
        Dismiss();
        SoundManager.GetInstance().PlayButtonClick();
    }
}
