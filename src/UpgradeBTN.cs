/*
 * Switches between a normal upgrade button and an ad button whenever the parent's switch menu
 * changes index. Level 4 on the current slot shows the ad button, and any other level shows the
 * normal one.
 */
using UnityEngine;
using WelbeVel.UI;

public class UpgradeBTN : MonoBehaviour
{
    public GameObject button;
    public GameObject buttonAds;

    private UpgradeItemUI UpgradeItemUI;
    private UpgradeSlotInfo upgradeSlotInfo;

    void Awake()
    {
        // Requires the parent to hold an UpgradeItemUI and the grandparent a UISwitchMenu.
        UpgradeItemUI = transform.parent.GetComponent<UpgradeItemUI>();
        transform.parent.parent.GetComponent<UISwitchMenu>().OnIndexChanged.AddListener((int index) =>
       {
           upgradeSlotInfo = UpgradeItemUI.CurrentSlotInfo;
           if (upgradeSlotInfo.Level == 4)
           {
               buttonAds.SetActive(true);
               button.SetActive(false);
           }
           else
           {
               button.SetActive(true);
               buttonAds.SetActive(false);
           }
       });
    }

    void OnEnable()
    {

    }
}
