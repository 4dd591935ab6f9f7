/*
 * Shows Glow while a free spin is left (the count reads as 2 when never stored) or a purchased
 * spin remains, and hides it otherwise.
 */
using UnityEngine;

public class DailySpinGlow : MonoBehaviour
{
    public GameObject Glow;

    // Start is called before the first frame update
    void Start()
    {
        CheckSpins();
    }

    public void CheckSpins()
    {
        if (SecurePlayerPrefs.GetInt("SpinTheWheel_SpinCount", 2) > 0)
        {
            Glow.SetActive(true);
            return;
        }

        if (SecurePlayerPrefs.GetInt("SpinTheWheel_IAPSpins", 0) > 0)
        {
            Glow.SetActive(true);
            return;
        }

        Glow.SetActive(false);
    }
}
