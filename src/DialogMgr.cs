/*
 * Shows a text popup on request and hides it after a delay. Awake keeps the first instance in
 * Instance and carries it across scene loads.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogMgr : MonoBehaviour
{
    public static DialogMgr Instance;
    public GameObject dialog;
    public Text text;
    bool isShow;
    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }
    public void ShowText(string str)
    {
        dialog.SetActive(true);
        text.text = str;
        isShow = true;
        // Resetting the timer lets a new message get the full 2 s display, even if an earlier one
        // is still showing.
        waiteTime = 0;

    }
    float waiteTime;
    /// <summary>
    /// Hides the dialog once 2 s have accumulated after the last ShowText.
    /// </summary>
    void Update()
    {
        if (isShow)
        {
            waiteTime += Time.deltaTime;
            if (waiteTime >= 2)
            {
                waiteTime = 0;
                isShow = false;
                dialog.SetActive(false);
            }
        }
    }
}
