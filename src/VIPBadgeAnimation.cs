/*
 * While enabled, loops a squash-and-hop on the badge. After a one-second pause the badge squashes
 * wide, springs up 30 units for a ball or 20 otherwise, drops back, squashes again and settles.
 * Disabling kills the tweens by the parent's name and restores the scale and position captured on
 * enable.
 */
using DG.Tweening;
using UnityEngine;

public class VIPBadgeAnimation : MonoBehaviour
{

    public GameObject VIPBadge;
    Vector3 initialPosition;
    float localScale;
    public bool ForBall;
    void OnEnable()
    {
        initialPosition = VIPBadge.transform.localPosition;
        // The x scale serves as the base for all axes and is restored as a uniform scale on
        // disable.
        localScale = VIPBadge.transform.localScale.x;
        float upPosition;
        if (ForBall)
        {
            upPosition = initialPosition.y + 30;
        }
        else
        {
            upPosition = initialPosition.y + 20;
        }

        Sequence VIPBadgeSequence = DOTween.Sequence();
        VIPBadgeSequence.PrependInterval(1f);
            // Example: with a base scale of 1 the first squash is 1.42 wide by 0.7 tall over 0.1
            // s.
            VIPBadgeSequence.Append(VIPBadge.transform.DOScaleX(1.42f * localScale, 0.1f));
            VIPBadgeSequence.Join(VIPBadge.transform.DOScaleY(0.7f * localScale, 0.1f));
            VIPBadgeSequence.Append(VIPBadge.transform.DOScale(localScale, 0.2f));
            VIPBadgeSequence.Join(VIPBadge.transform.DOLocalMoveY(upPosition, 0.2f));
            VIPBadgeSequence.Append(VIPBadge.transform.DOScale(localScale, 0.1f));
            VIPBadgeSequence.Append(VIPBadge.transform.DOLocalMoveY(initialPosition.y, 0.1f));
            VIPBadgeSequence.Append(VIPBadge.transform.DOScaleX(1.25f * localScale, 0.1f));
            VIPBadgeSequence.Join(VIPBadge.transform.DOScaleY(0.8f * localScale, 0.1f));
            VIPBadgeSequence.Append(VIPBadge.transform.DOScale(localScale, 0.1f));
            // Loops forever, and because the id is the parent's name, badges under parents with
            // the same name are killed together.
            VIPBadgeSequence.SetLoops(-1).SetId(this.transform.parent.name);
        
        
    }

    void OnDisable()
    {
        DOTween.Kill(this.transform.parent.name);
        VIPBadge.transform.localScale = localScale * Vector3.one;
        VIPBadge.transform.localPosition = initialPosition;
    }
    void Start()
    {

    }

    void Update()
    {

    }
}
