/*
 * Shows two ways to tween a transform with DOTween. Both cubes move by (-2, 2, 0) from where they
 * start, over one second, and go back and forth forever: cubeA uses the DOMove shortcut, and cubeB
 * uses the generic getter/setter form.
 */
using UnityEngine;
using DG.Tweening;
public class Basics : MonoBehaviour
{
    public Transform cubeA, cubeB;

    void Start()
    {
        DOTween.Init(false, true, LogBehaviour.ErrorsOnly);
        cubeA.DOMove(new Vector3(-2, 2, 0), 1).SetRelative().SetLoops(-1, LoopType.Yoyo);

        DOTween.To(() => cubeB.position, x => cubeB.position = x, new Vector3(-2, 2, 0), 1).SetRelative().SetLoops(-1, LoopType.Yoyo);
    }
}
