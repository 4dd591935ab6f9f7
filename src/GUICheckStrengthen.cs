/*
 * Shows the strengthen panel on enable only while PlayerPrefsManager.howStrengthen is true.
 */
using UnityEngine;

public class GUICheckStrengthen : MonoBehaviour
{
    public GameObject strengthenPanel;

    void OnEnable()
    {
        Debug.Log(PlayerPrefsManager.howStrengthen);
        strengthenPanel.SetActive(PlayerPrefsManager.howStrengthen);
    }
}
