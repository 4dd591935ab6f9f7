/*
 * Writes the garage's current item name into each assigned label at start and whenever GarageMenu
 * raises OnItemChanged.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.Garage;

public class CurrentShipUI : MonoBehaviour
{
	public Text[] NameTexts;

	public GarageMenu GarageMenu;

	public Image[] Flags;

	public void Start()
	{
		GarageMenu.OnItemChanged += OnItemChanged;
		OnItemChanged();
	}

	protected void OnItemChanged()
	{
		if (GarageMenu.CurrentItem == null)
		{
			return;
		}
		int num = 0;
		while (true)
		{
			if (num >= NameTexts.Length)
			{
				return;
			}
			if (NameTexts[num] != null)
			{
				NameTexts[num].text = GarageMenu.CurrentItem.Data.UIFriendlyName;
				// One item, matched by its object name, gets a fixed display string in place of
				// its data name.
				if (GarageMenu.CurrentItem.name == "USA_M4_Sherman")
				{
					NameTexts[num].text = "谢尔曼A3";
				}
			}
			num++;
		}
	}
}
