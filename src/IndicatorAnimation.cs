/*
 * Loops a pulse on enable: after 0.5 s the object grows to 1.1 scale, then shrinks to 0.9 over 2 s
 * while wobbling by 10 degrees each way.
 */
using UnityEngine;
using DG.Tweening;

public class IndicatorAnimation : MonoBehaviour {

	void OnEnable () {
        // Wobble of five 0.15 s steps, 0.75 s in all, joined below so it runs alongside the start
        // of the shrink.
        Sequence IndicatorChildSq = DOTween.Sequence()
            .Append(transform.DORotate(new Vector3(0f, 0f, 10f), 0.15f))
            .Append(transform.DORotate(new Vector3(0f, 0f, -10f), 0.15f))
            .Append(transform.DORotate(new Vector3(0f, 0f, 10f), 0.15f))
            .Append(transform.DORotate(new Vector3(0f, 0f, -10f), 0.15f))
            .Append(transform.DORotate(new Vector3(0f, 0f, 0f), 0.15f));

        Sequence IndicatorSq = DOTween.Sequence()
            .PrependInterval(0.5f)
            .Append(transform.DOScale(1.1f * Vector3.one, 0.25f))
            .Append(transform.DOScale(0.9f, 2f))
            .Join(IndicatorChildSq)
            .SetLoops(-1, LoopType.Restart)
            .SetId(gameObject.name);       
    }

    private void OnDisable()
    {
        // The tweens carry the object's name as their id, so killing that id stops the loop; scale
        // and rotation are then snapped back.
        DOTween.Kill(gameObject.name);
        transform.DOScale(0.9f * Vector3.one, 0f);
        transform.DORotate(new Vector3(0f, 0f, 0f), 0);
    }
}
