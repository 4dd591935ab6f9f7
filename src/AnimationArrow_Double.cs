/*
 * Slides the object endlessly 30 units along local X and back, each leg lasting animTime seconds,
 * through chained DOTween moves.
 */
using UnityEngine;
using DG.Tweening;

public class AnimationArrow_Double :  MonoBehaviour
{
    void Start()
    {
        MyPingPong(transform.localPosition.x, transform.localPosition.x + 30);
    }
    void MyPingPong(float from ,float to)
    {
        transform.DOLocalMoveX(to, animTime).OnComplete(() => MyPingPong(to, from)); ;
    }
    public float animTime = 1;
}
