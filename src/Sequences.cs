/*
 * Shows a DOTween sequence. The move to y 2 and the rotation run together for the first second,
 * and then the Y scale tween runs from one to two seconds. A relative +4 move on x covers the
 * whole two seconds. The sequence plays four times, going back and forth.
 */
using UnityEngine;
using DG.Tweening;
public class Sequences : MonoBehaviour
{
    public Transform target;

    void Start()
    {
        Sequence seq = DOTween.Sequence();
        seq.Append(target.DOMoveY(2, 1));
        seq.Join(target.DORotate(new Vector3(0, 135, 0), 1));
        seq.Append(target.DOScaleY(0.2f, 1));
        // Duration() is read here, after both Appends, so it is 2 and the x move covers the whole
        // sequence.
        seq.Insert(0, target.DOMoveX(4, seq.Duration()).SetRelative());
        seq.SetLoops(4, LoopType.Yoyo);

    }

}
