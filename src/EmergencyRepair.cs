/*
 * Handles the emergency repair menu. Accepting records an analytics event, signals a ship repair
 * through EventManager and closes the menu. Declining reports the player killed, closes the menu
 * and plays the death.
 */
using Unity;
using WelbeVel;
using WelbeVel.UI;

public class EmergencyRepair : UnityEngine.MonoBehaviour
{
    public void WatchAd()
    {
		OnAdComplete();
    }

    void OnAdComplete()
    {
        WelbeVel.Analytics.AnalyticsManager.CreateEvent("VideoRewards", "Endless Emergency Repair");
        Singleton<LoadInScenes>.Instance.ShowAdvertisement = false;
        EventManager.EmergencyRepairShip();
        MenuManager.Instance.CloseMenu("EmergencyRepair");
    }

    public void Close()
    {
        EventManager.PlayerKilled();
        MenuManager.Instance.CloseMenu("EmergencyRepair");
		PlayerHealth health = FindObjectOfType<PlayerHealth>();

		if (health != null)
			health.PlayDeath();
    }
}
