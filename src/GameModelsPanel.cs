/*
 * Shows the guide on the first two enables of the modes panel and hides it on later enables,
 * keeping the count through PlayerPrefsManager.
 */
using UnityEngine;

public class GameModelsPanel : MonoBehaviour {
    public GameObject Guide;//教学

    void OnEnable()
    {
        // A stored count of 0 or 1 shows the guide and increments the count, so from 2 on the
        // guide stays hidden.
        if (PlayerPrefsManager.CheckEnterModesPanel() <= 1)
        {
            PlayerPrefsManager.SetEnterModesPanel(PlayerPrefsManager.CheckEnterModesPanel() + 1);
            Guide.SetActive(true);
        }
        else
        {
            Guide.SetActive(false);
        }
    }

    void OnDisable()
    {
        Guide.SetActive(false);
    }
}
