/*
 * Animates the mode picker in and out and broadcasts the chosen mode, which MainGameScene handles
 * in AfterChoseMode.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ModeChoseLayer : MonoBehaviour
{
    public List<GameObject> _listObj;

    public void Show()
    {
        int nLength = _listObj.Count;
        for (int i = 0; i < nLength; i++)
        {
            // Scales are zeroed before activation so the items never appear at full size before
            // their tweens start.
            _listObj[i].transform.localScale = Vector3.zero;
        }

        gameObject.SetActive(true);

        for (int i = 0; i < nLength; i++)
        {
            Sequence scaleUp = DOTween.Sequence();
            // Each item waits 0.2 s times its index, then overshoots to 1.2 and settles to 1 in
            // two 0.15 s steps; for example, the third item (i = 2) starts at 0.4 s.
            scaleUp.Append(_listObj[i].transform.DOScale(new Vector3(1.2f, 1.2f, 1), 0.15f).SetDelay(0.2f * i));
            scaleUp.Append(_listObj[i].transform.DOScale(Vector3.one, 0.15f));
        }

        GetComponent<Image>().DOFade(0.6f, 0.5f);
    }

    public void Dismiss()
    {
        // The layer is deactivated only when the background fade completes, which matches the
        // items' 0.25 s shrink.
        GetComponent<Image>().DOFade(0, 0.25f).OnComplete(() =>
        {
            gameObject.SetActive(false);
        });
        int nLength = _listObj.Count;
        for (int i = 0; i < nLength; i++)
        {
            _listObj[i].transform.DOScale(Vector3.zero, 0.25f);
        }
    }

    public void OnModeClick(int eMode)
    {
        Dismiss();
        SoundManager.GetInstance().PlayButtonClick();
        // The int from the UI event is cast directly, so it must match a TypeMode value.
        Messenger.Broadcast<TypeMode>(Constant.MsgChoseMode, (TypeMode)eMode);
    }
}
