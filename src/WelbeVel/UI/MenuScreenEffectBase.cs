/*
 * Base Graphic for full-screen menu effects: it builds its material lazily from Shader and
 * destroys it when disabled, so the next access creates a fresh one. FillScreen stretches the rect
 * over its parent.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WelbeVel.UI
{
    public abstract class MenuScreenEffectBase:Graphic
    {
        public Shader Shader;

        public override Material material
        {
            get
            {
                if (m_Material == null)
                {
                    m_Material = new Material(Shader);
                    // DontSave keeps the runtime material out of saved scenes and assets.
                    m_Material.hideFlags = HideFlags.DontSave;
                }

                return m_Material;
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            if (m_Material != null)
                DestroyImmediate(m_Material);
        }

        public void FillScreen()
        {
            if (rectTransform == null) return;

            rectTransform.localScale = Vector3.one;
            rectTransform.localRotation = Quaternion.identity;

            // Anchors from 0 to 1 with zero sizeDelta and zero position make the rect match its
            // parent exactly.
            rectTransform.anchorMin = Vector2.zero;
            rectTransform.anchorMax = Vector2.one;
            rectTransform.pivot = Vector2.zero;
            rectTransform.sizeDelta = Vector2.zero;
            rectTransform.anchoredPosition = Vector2.zero;
            rectTransform.anchoredPosition3D = Vector3.zero;
        }
    }
}
