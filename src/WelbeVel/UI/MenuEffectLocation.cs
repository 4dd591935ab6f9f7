/*
 * Moves a menu's transform with DOTween for open, close and disable, in local or world space as
 * each effect's settings say. Starting a move kills any move still running, and its completion
 * applies the finish state and reports through the base class.
 */
using DG.Tweening;
using UnityEngine;

namespace WelbeVel.UI
{
    public class MenuEffectLocation : MenuEffectTransform
    {
        protected Tweener tweener;

        protected override void IniEffect()
        {
            base.IniEffect();

            // Snaps the object to the close coordinate at setup, so the first open moves from
            // there.
            if (!CloseEffect.enable) return;

            if (CloseEffect.CoordinateType == CoordinateType.Local)
                myTransform.localPosition = CloseEffect.Coordinate;
            else
                myTransform.position = CloseEffect.Coordinate;
        }

        public override void PlayEffect(TransformEffect transformEffect)
        {
            // When the effect is disabled, nothing plays, no finish is reported and the wait flag
            // keeps its previous value.
            if (transformEffect.enable)
            {
                SetActiveState(transformEffect.BeginState);

                if(tweener!=null)
                    tweener.Kill();

                if (transformEffect.CoordinateType == CoordinateType.Local)
                    tweener = myTransform.DOLocalMove(transformEffect.Coordinate, transformEffect.Duration);
                else
                    tweener = myTransform.DOMove(transformEffect.Coordinate, transformEffect.Duration);

                tweener.SetEase(transformEffect.Ease);
                // Runs on unscaled time, so a menu TimeScale of 0 does not freeze the move.
                tweener.SetUpdate(true);
                tweener.SetDelay(transformEffect.Delay);
                tweener.OnComplete(()=> { TransformEffectFinish(transformEffect); });
                waitforEffectToFinish = transformEffect.WaitToFinish;
            }
        }

    }
}
