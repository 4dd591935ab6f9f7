/*
 * Shared base for commander display components. It fetches a commander record from the Database
 * singleton by the serialized index and writes its stats, name, avatar and rank into whichever UI
 * widgets are assigned, skipping any left unset. Subclasses choose when to call SetCommanderUI and
 * UnLocked, and may override both.
 */
using UnityEngine;
using UnityEngine.UI;
using WelbeVel;

public abstract class CommanderBase : MonoBehaviour
{
	public int index;

	[Space]
	public Text PrimaryGunText;
	public GameObject PrimaryGunObject;

	[Space]
	public Text AutomaticGunText;
	public GameObject AutomaticGunObject;

	[Space]
	public Text ArmorText;
	public GameObject ArmorObject;

	[Space]
	public Text Speed;
	public GameObject SpeedObject;

	[Space]
	public Text Name;
	public Image Avatar;
	public Text Rank;

	public CommanderDataObject CommanderData
	{
		get
		{
			// The record is looked up afresh on every access, so changing index changes which
			// commander every later call sees.
			return Singleton<Database>.Instance.Commanders[index];
		}
	}

	protected virtual void SetCommanderUI(CommanderDataObject commanderData)
	{
		if (PrimaryGunObject != null)
		{
			PrimaryGunObject.SetActive(commanderData.PrimaryGun != 0f);
		}
		if (PrimaryGunText != null)
		{
			// Each stat is shown times five and rounded to the nearest whole number, so a
			// PrimaryGun of 0.6 displays as "+ 3". The row object above is hidden only when the
			// raw value is exactly 0.
			PrimaryGunText.text = "+ " + Mathf.Round(commanderData.PrimaryGun * 5f);
		}
		if (AutomaticGunObject != null)
		{
			AutomaticGunObject.SetActive(commanderData.AutomaticGun != 0f);
		}
		if (AutomaticGunText != null)
		{
			AutomaticGunText.text = "+ " + Mathf.Round(commanderData.AutomaticGun * 5f);
		}
		if (ArmorObject != null)
		{
			ArmorObject.SetActive(commanderData.Armor != 0f);
		}
		if (ArmorText != null)
		{
			ArmorText.text = "+ " + Mathf.Round(commanderData.Armor * 5f);
		}
		if (SpeedObject != null)
		{
			SpeedObject.SetActive(commanderData.Speed != 0f);
		}
		if (Speed != null)
		{
			Speed.text = "+ " + Mathf.Round(commanderData.Speed * 5f);
		}
		if (Name != null)
		{
			Name.text = commanderData.Name;
		}
		if (Avatar != null)
		{
			Avatar.sprite = commanderData.Avatar;
		}
		if (Rank != null)
		{
			Rank.text = commanderData.Rank.ToString();
		}
	}

	protected virtual void UnLocked(bool value, CommanderDataObject commanderData)
	{
		if (Avatar != null)
		{
			Avatar.sprite = (value ? commanderData.Avatar : commanderData.AvatarBW);
		}
	}
}
