/*
 * Plays a quick pop on the attached object: scale up to 1.2 in x and y, then back to one.
 */
using DG.Tweening;
using UnityEngine;

public class ButtonEffect : MonoBehaviour {
	private const float TIME_EFFECT = 0.15f;

	public void DoEffect()
	{
		Sequence pSequence = DOTween.Sequence();
		pSequence.Append(transform.DOScale(new Vector3(1.2f,1.2f,1f), TIME_EFFECT));
		pSequence.Append(transform.DOScale(Vector3.one, TIME_EFFECT));
	}
}
