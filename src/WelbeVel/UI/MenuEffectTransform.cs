/*
 * Base for tween-driven menu effects: each menu transition plays one of three TransformEffect
 * settings through PlayEffect, which subclasses implement. MenuEffectLocation, for one, sets
 * waitforEffectToFinish when a play starts and calls TransformEffectFinish on completion, which
 * applies FinishState, clears the flag and reports.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace WelbeVel.UI
{
    public abstract class MenuEffectTransform : MenuEffectBase
    {
        /// <summary>
        /// Open finishes with ActiveState.None, so by default the menu is not switched off after
        /// opening, unlike a TransformEffect's default FinishState of Disable.
        /// </summary>
        public TransformEffect OpenEffect=new TransformEffect(ActiveState.None);
        public TransformEffect DisableEffect;
        public TransformEffect CloseEffect;
        protected bool waitforEffectToFinish;

        public override bool WaitforEffectToFinish
        {
            get { return waitforEffectToFinish; }
        }

        public override void MenuOpen()
        {
            PlayEffect(OpenEffect);
        }

        public override void MenuClose()
        {
            PlayEffect(CloseEffect);
        }

        public override void MenuDisable()
        {
            PlayEffect(DisableEffect);
        }

        /// <summary>
        /// The default does nothing and leaves the wait flag unchanged.
        /// </summary>
        public virtual void PlayEffect(TransformEffect transformEffect) { }

        /// <summary>
        /// Applies the finish state and stops waiting before reporting, so listeners see the final
        /// active state and a menu that waited for it can finish.
        /// </summary>
        protected virtual void TransformEffectFinish(TransformEffect Effect)
        {
            SetActiveState(Effect.FinishState);
            waitforEffectToFinish = false;
            EffectFinish();
        }

        [Serializable]
        public class TransformEffect
        {
            public bool enable =true;
            public Ease Ease = Ease.Linear;
            public float Delay;
            public float Duration=1;
            public bool WaitToFinish;
            /// <summary>
            /// BeginState is applied when the tween starts, FinishState when it completes.
            /// </summary>
            public ActiveState BeginState = ActiveState.Enable;
            public ActiveState FinishState = ActiveState.Disable;
            public CoordinateType CoordinateType;
            public Vector3 Coordinate;

            public TransformEffect() { }

            public TransformEffect(ActiveState finishState)
            {
                FinishState = finishState;
            }
        }
    }
}
