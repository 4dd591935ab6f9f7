/*
 * Screen effect that passes its color and a reshaped Intensity to its material whenever Intensity
 * is set.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace WelbeVel.UI
{
    public class MenuEffectVignetting:MenuScreenEffectBase
    {
        [SerializeField]
        protected float intensity;
        public virtual float Intensity
        {
            get { return intensity; }
            set
            {
                intensity = value;
                UpdateMaterial();
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            if (m_Material != null)
                DestroyImmediate(m_Material);
        }

        /// <summary>
        /// Cubic ease-out: it gives b at t=0 and rises to b+c at t=d.
        /// </summary>
        protected float EaseOut(float t, float b, float c, float d)
        {
            return c*((t = t/d - 1)*t*t + 1) + b;
        }

        protected override void UpdateMaterial()
        {
            base.UpdateMaterial();
            if (material == null) return;

            material.SetColor("_Color",color);
            var t = EaseOut(intensity, 0, 1, 1);     
            // Maps the eased t to 1/(1-t)-1: intensity 0 gives 0, intensity 0.5 gives t=0.875 and
            // then 7, and the result grows without bound as intensity nears 1.
            material.SetFloat("_Intensity",(1/(1-t))-1);
        }
    }
}
