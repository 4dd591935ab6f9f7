/*
 * Adjusts tip images at start from the selected scene index: scene 4 shows the repair tip, scene 6
 * shows it and hides the radar tip, and other scenes change neither tip.
 */
using UnityEngine;

public class InGamePanel : MonoBehaviour
{
    public GameObject tipRepair;
    public GameObject tipRadar;
    void Start()
    {
        CheckShowTipImage();
    }

    public void CheckShowTipImage()
    {
        if (PlayerPrefsManager.SelectSceneIndex == 4)
        {
            tipRepair.SetActive(true);
        }
        if (PlayerPrefsManager.SelectSceneIndex == 6)
        {
            tipRepair.SetActive(true);
            tipRadar.SetActive(false);
        }
    }
}
