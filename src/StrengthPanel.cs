/*
 * Hides the strengthen panel when any listed button is clicked, or after 10 seconds of being
 * enabled; in the timeout case it also clears PlayerPrefsManager.howStrengthen.
 */
using UnityEngine;
using UnityEngine.UI;

public class StrengthPanel : MonoBehaviour
{
    public Button[] buttons;//某一个按钮按下后，panel就应该消失
    float _timer;
    void OnEnable()
    {
        // Restarting the timer on each enable gives every showing its own 10 seconds.
        _timer = 0;
    }

    void Awake()
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].onClick.AddListener(() =>
            {
                this.gameObject.SetActive(false);
            });
        }
    }

    void Update()
    {
        _timer += Time.deltaTime;
        if (_timer > 10)
        {
            this.gameObject.SetActive(false);
            PlayerPrefsManager.howStrengthen = false;
        }
    }
}
