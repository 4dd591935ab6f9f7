using UnityEngine;
using WelbeVel.Analytics;

public class RateScreen : MonoBehaviour 
{	
	public GameObject Screen;
	public GameObject RateButton;

	void Awake () 
	{
        // Once NoRate is set the prompt and button never show again.
        if (PlayerPrefs.GetInt("NoRate", 0) == 0)
            {        
                if (PlayerPrefs.GetInt("ShowRateButton", 0) == 1)
                {
                    ShowRateButton();
                }

                // The prompt opens when AskToRate reaches 3 or more; that counter is increased
                // elsewhere.
                if (PlayerPrefs.GetInt("AskToRate", 0) >= 3)
                {
                    Screen.gameObject.SetActive(true);
                }
            
        }
	}	

	/// <summary>
	/// Shows the rate button.
	/// </summary>
	void ShowRateButton ()
	{
		RateButton.SetActive(true);
	}

	/// <summary>
	/// Rate this and save for last interested class.
	/// </summary>
	public void Rate ()
	{
        Application.OpenURL("market://details?id=" + vg_interstitial.GBundleId);
        PlayerPrefs.SetInt ("NoRate", 1);
		AnalyticsManager.CreateEvent ("Social", "Pressed Rate");

		Close ();
	}

	/// <summary>
	/// Not rate yet and save for last interested class.
	/// </summary>
	public void NotNow ()
	{
		PlayerPrefs.SetInt ("AskToRate", 0);
		PlayerPrefs.SetInt ("ShowRateButton", 1);

		//we show the button
		ShowRateButton ();

		Close ();
	}

	/// <summary>
	/// Close this instance.
	/// </summary>
	void Close ()
	{
		Screen.gameObject.SetActive(false);
	}
}
