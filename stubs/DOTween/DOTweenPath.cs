// Stand-in for DOTween Pro's path component (plugin not available here).
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
    public abstract class ABSAnimationComponent : MonoBehaviour
    {
        public abstract void DOPlay();
    }
}

namespace DG.Tweening
{
    public class DOTweenPath : DG.Tweening.Core.ABSAnimationComponent
    {
        public float duration = 1f;
        public List<Vector3> wps = new List<Vector3>();

        Tween tween;

        // Plays the current waypoints and duration from the object's position, dropping a run in progress.
        public override void DOPlay()
        {
            if (tween != null)
            {
                tween.Kill();
            }
            tween = transform.DOPath(wps.ToArray(), duration);
        }
    }
}
