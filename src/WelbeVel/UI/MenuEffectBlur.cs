/*
 * Feeds the screen material from Intensity and the graphic's color, pushing both values each time
 * Intensity is set.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace WelbeVel.UI
{
    public class MenuEffectBlur : MenuScreenEffectBase
    {
        protected float intensity;

        public float Intensity
        {
            get { return intensity; }
            set
            {
                intensity = value;
                UpdateMaterial();
            }
        }

        protected override void UpdateMaterial()
        {
            base.UpdateMaterial();
            if (material == null) return;
            // Alpha blends the tint from white toward color and also scales intensity, so alpha
            // 0.5 with intensity 2 sends 1 to the shader.
            material.SetColor("_Color", Color.Lerp(Color.white, color, color.a));
            material.SetFloat("_Intensity", intensity * color.a);
        }
    }
}
