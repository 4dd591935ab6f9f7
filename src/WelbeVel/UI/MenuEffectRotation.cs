/*
 * Transform effect whose open, close and disable handlers do nothing, so it plays nothing and
 * reports no finish.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace WelbeVel.UI
{
    public class MenuEffectRotation : MenuEffectTransform
    {
        public override void MenuOpen() { }
        public override void MenuClose() { }
        public override void MenuDisable() { }
    }
}
