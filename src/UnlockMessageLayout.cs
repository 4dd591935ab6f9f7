/*
 * Unlock prompt tab. Open shows it and adds a checkout callback. The cancel and close buttons hide
 * it and log a cancel event, while checkout hides it, logs a checkout event and invokes the
 * callbacks.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using WelbeVel.Singleton;
using WelbeVel.Analytics;
using WelbeVel.UI;

public class UnlockMessageLayout : MonoBehaviour
{

	[Header("Main")]
	[SerializeField] private GameObject tab;

	[Header("Layout")]
	[SerializeField] private Text text_description;
	[SerializeField] private UIButton bt_cancel;
	[SerializeField] private UIButton bt_checkout;
	[SerializeField] private UIButton bt_close;

    private Action checkoutCallback;

	void Start ()
	{
		bt_cancel.onClick.AddListener (close);
		bt_checkout.onClick.AddListener (checkOut);
		bt_close.onClick.AddListener (close);
	}

	public void open (Action checkoutCallback)
	{
        tab.SetActive(true);

        // Callbacks are combined with +=, so after two opens a single checkout invokes the
        // callback twice.
        this.checkoutCallback += checkoutCallback;
    }

	public void close ()
	{
		AnalyticsManager.CreateEvent ("New_Unlock", "Cancel");
		tab.SetActive (false);
	}

	public void checkOut ()
	{
		AnalyticsManager.CreateEvent ("New_Unlock", "Checkout");
        tab.SetActive (false);

        if (checkoutCallback != null)
            checkoutCallback ();
	}

}
