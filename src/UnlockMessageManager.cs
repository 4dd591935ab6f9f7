/*
 * Decides whether to prompt the player to unlock a tank they can afford. Start spawns each shop
 * tank into a temporary item to read its data. Update then checks currency every frame until it
 * finds an affordable locked tank and picks the most expensive one. acivateMessage opens the
 * prompt only on every fifth such find, counted in PlayerPrefs. Accepting outside the menu stores
 * the tank's index and loads the GUI scene, where a menu instance reads it back in Start and
 * selects that tank in the garage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using WelbeVel;
using WelbeVel.Singleton;
using WelbeVel.Scenes;
using WelbeVel.Database;
using WelbeVel.Garage;

public class UnlockMessageManager : MonoBehaviour
{

    /// <summary>
    /// The counter is stored across runs. For example, a stored 4 becomes 5 on the next find, which
    /// opens the prompt and resets the counter to 0.
    /// </summary>
    const int WAIT_PER_SHOW = 5;

	[Header("Main")]
	[SerializeField] private GameObject shopItem;
	[SerializeField] private UnlockMessageLayout messageTab;
	
    [Header("Menu Options")]
	[SerializeField] private bool inMenu;
	[SerializeField] private GarageMenu garageMenu;

    [Header("Options")]
    [SerializeField] private bool useSoftCurreny;
    [SerializeField] private bool useHardCurreny;

    /// <summary>
    /// Once true, Update does no more currency checks for this instance.
    /// </summary>
    private bool showedMessage;
	private List<PlayerShipData> garageList;
	/// <summary>
	/// Holds every shop tank in database order, so a position here is the index given to the garage
	/// menu. garageList keeps only locked tanks that are neither daily-reward nor IAP-only.
	/// </summary>
	private List<PlayerShipData> garageIndexList;

    private int currentIndex;

	void Start ()
	{
        // While howStrengthen is set, the message is marked as shown and loading is skipped, so
        // Update never checks currency.
        if (PlayerPrefsManager.howStrengthen)
        {
            showedMessage = true;
            return;
        }

		currentIndex = 0;
		showedMessage = false;

        garageList = new List<PlayerShipData> ();
        garageIndexList = new List<PlayerShipData> ();

		load ();

		// Only a menu instance consumes the pending flag, and it clears the flag first so the
		// selection happens once.
		if (inMenu && PlayerPrefs.GetInt ("NEWUNLOCK_HASTOSHOW") == 1) {
            PlayerPrefs.SetInt ("NEWUNLOCK_HASTOSHOW", 0);

			showedMessage = true;
			int index = PlayerPrefs.GetInt ("NEWUNLOCK_INDEXTOSHOW");
			IEnumerator showUnlock = showUnlockedTank (index, 0f);
			StartCoroutine (showUnlock);
		}
	}

	void Update ()
	{
		if (!showedMessage) {
			if (useSoftCurreny) {
				checkSoftCurreny ();
			}
		}

		if (!showedMessage && useHardCurreny) {
			checkHardCurrency ();
		}
	}

	void load ()
	{
		foreach (Database.Tank tanks in Singleton<Database>.Instance.Tanks) {

			if (tanks.ShopItem) {
				// Each tank is spawned into a temporary shop item only to read its stats and data;
				// the item is destroyed right after.
				GameObject item = Instantiate (shopItem, transform);
				item.name = tanks.ID;

				GaragePlayer garageItem = item.GetComponent<GaragePlayer> ();
				garageItem.SpawnShip (tanks.ID);

				PlayerShipData playerShipData = garageItem.PlayerShipData;

				if (!garageItem.ShipStats.Unlocked && !playerShipData.DailyRewards && !playerShipData.IAPOnly) {
					garageList.Add (playerShipData);
				}


				garageIndexList.Add (playerShipData);

				Destroy (item);
			}
		}
	}

	void checkSoftCurreny ()
	{
		List<PlayerShipData> list = new List<PlayerShipData> ();
		int currency = Singleton<Account>.Instance.SoftCurrency;

		// Collects locked candidates whose soft price is within the balance; a tank priced at 500
		// qualifies with a balance of exactly 500.
		for (int i = 0; i < garageList.Count; i++) {
			if (currency >= garageList [i].SoftCurrency) {
				list.Add (garageList [i]);
			}
		}

		PlayerShipData searching = null;

		for (int i = 0; i < list.Count; i++) {
			PlayerShipData search = list [i];

			// The strict less-than keeps the first of equally priced tanks: prices 300, 800, 800
			// pick the first 800.
			if (searching == null || searching.SoftCurrency < search.SoftCurrency) {
				searching = search;
			}
		}

		if (searching != null) {
			setCurrentIndex (searching);
			acivateMessage ();
		}
	}

	void checkHardCurrency ()
	{
		List<PlayerShipData> list = new List<PlayerShipData> ();
		int currency = Singleton<Account>.Instance.HardCurrency;

        // Same selection as checkSoftCurreny, using hard-currency prices and balance.
        for (int i = 0; i < garageList.Count; i++) {
			if (currency >= garageList [i].HardCurrency) {
				list.Add (garageList [i]);
			}
		}

		PlayerShipData searching = null;

		for (int i = 0; i < list.Count; i++) {
			PlayerShipData search = list [i];

			if (searching == null || searching.HardCurrency < search.HardCurrency) {
				searching = search;
			}
		}

		if (searching != null) {
			setCurrentIndex (searching);
			acivateMessage ();
		}
	}

	void acivateMessage ()
	{
		// PlayerPrefs returns 0 for an unset key, so the first find stores 1.
		int timeNotShown = PlayerPrefs.GetInt ("NEWUNLOCK_TIMENOTSHOWEN") + 1;

		if (timeNotShown >= WAIT_PER_SHOW) {
			PlayerPrefs.SetInt ("NEWUNLOCK_TIMENOTSHOWEN", 0);
			showedMessage = true;

			messageTab.open (OnGoToUnlockedTank);

			return;
		}

		PlayerPrefs.SetInt ("NEWUNLOCK_TIMENOTSHOWEN", timeNotShown);
		// Either way the find counts as handled, so this instance acts at most once.
		showedMessage = true;
	}

	void setCurrentIndex (PlayerShipData search)
	{
		// Matched by reference, since both lists hold the same PlayerShipData objects; with no
		// match, currentIndex keeps its previous value.
		int max = garageIndexList.Count;

		for (int i = 0; i < max; i++) {
			if (garageIndexList [i] == search) {
				currentIndex = i;
				return;
			}
		}
	}

	void OnGoToUnlockedTank ()
	{
		// Inside the menu, selecting the tank is enough; elsewhere the index is stored for the
		// menu instance that starts in the GUI scene.
		if (inMenu && garageMenu != null) {
			garageMenu.CurrentItemIndex = currentIndex;
		} else {
			messageTab.gameObject.SetActive (true);

			PlayerPrefs.SetInt ("NEWUNLOCK_HASTOSHOW", 1);
			PlayerPrefs.SetInt ("NEWUNLOCK_INDEXTOSHOW", currentIndex);
            SceneManager.LoadScene ("GUI");
		}
	}

	IEnumerator showUnlockedTank (int index, float wait)
	{
		// Delays the selection to the end of the current frame; garageMenu must be assigned on the
		// menu instance that runs this.
		yield return new WaitForEndOfFrame ();

		garageMenu.CurrentItemIndex = index;
	}

}
