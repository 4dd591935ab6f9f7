// Stand-in for UnityEngine.UI's graphics: Graphic, Image, RawImage and Text (the Unity engine is not rebuilt here).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    // Nothing is drawn: a graphic keeps its colour, material and content.
    public abstract class Graphic : UIBehaviour
    {
        protected Material m_Material;

        public virtual Color color { get; set; } = Color.white;

        public virtual Material material
        {
            get { return m_Material; }
            set { m_Material = value; }
        }

        public RectTransform rectTransform => transform as RectTransform;

        // Unity pushes material changes to the renderer here; subclasses add their own.
        protected virtual void UpdateMaterial()
        {
        }

        // Takes the target colour at once (there is no fade); without alpha the current alpha stays.
        public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
        {
            color = new Color(targetColor.r, targetColor.g, targetColor.b, useAlpha ? targetColor.a : color.a);
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        private float fill = 1f;

        public Sprite sprite { get; set; }

        public float fillAmount
        {
            get { return fill; }
            set { fill = Mathf.Clamp01(value); }
        }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }

    public class Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
    }
}
