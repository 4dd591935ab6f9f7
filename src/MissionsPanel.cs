/*
 * Shows a guide arrow the first time the panel is enabled, records that through
 * PlayerPrefsManager, and hides the arrow whenever the panel is disabled.
 */
using UnityEngine;

public class MissionsPanel : MonoBehaviour {

    public GameObject Arrow;//引导箭头

    void OnEnable()
    {
        if (PlayerPrefsManager.CheckFirstEnterFightingPanel())
        {
            Arrow.gameObject.SetActive(true);
            PlayerPrefsManager.SetFirstEnterFightingPanel(1);
        }
    }

    void OnDisable()
    {
        Arrow.SetActive(false);
    }
}
