using UnityEngine;
using UnityEngine.UI;

namespace WelbeVel.Garage
{
    /// <summary>
    /// Preview of the stat an upgrade slot gives at a level.
    /// </summary>
    public class ShipStatsUI : MonoBehaviour
    {
        public const int MaxLevel = 5;

        public GameObject PreviewObject;
        public Text ValueText;
        public Image ValueBar;

        /// <summary>
        /// Shows the stat at level, going evenly from baseValue at level 0 to maxValue at
        /// MaxLevel; (0, 0, 0) hides the preview.
        /// </summary>
        public void SetUpgradeLevel(int baseValue, int maxValue, int level)
        {
            bool show = baseValue != 0 || maxValue != 0 || level != 0;
            if (PreviewObject)
            {
                PreviewObject.SetActive(show);
            }
            if (ValueText)
            {
                ValueText.text = show ? Mathf.RoundToInt(baseValue + (maxValue - baseValue) * level / (float)MaxLevel).ToString() : string.Empty;
            }
            if (ValueBar)
            {
                ValueBar.fillAmount = level / (float)MaxLevel;
            }
        }
    }
}
