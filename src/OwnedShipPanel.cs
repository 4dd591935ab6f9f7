/*
 * Shows a guide arrow on the third enable across all instances if the first-entry flag is still
 * set, then clears that flag; disabling hides the arrow.
 */
using UnityEngine;

public class OwnedShipPanel : MonoBehaviour {

    public GameObject Arrow;//引导箭头
    /// <summary>
    /// Static, so the count is shared by every instance, and after the third enable it never equals
    /// 3 again.
    /// </summary>
    private static int index = 0;

    protected void OnEnable()
    {
        index++;
        if (PlayerPrefsManager.CheckFirstEnterMainPanel() && index == 3)
        {
            Arrow.SetActive(true);
            PlayerPrefsManager.SetFirstEnterMainPanel(1);
        }
    }

    void OnDisable()
    {
        Arrow.SetActive(false);
    }
}
