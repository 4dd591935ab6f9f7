/*
 * Static events with raising methods that invoke them only when there is a subscriber, so callers
 * need no null check.
 */
using UnityEngine;

public class LoadInScenesEvents : MonoBehaviour
{
	public static event GenericDelegate<int> SetCampaign;
	public static void Campain(int value)
	{
		if (SetCampaign != null)
		{
			SetCampaign(value);
		}
	}

	public static event GenericDelegate<int> SetMission;
	public static void Mission(int value)
	{
		if (SetMission != null)
		{
			SetMission(value);
		}
	}

	public static event GenericDelegate<BehaviorDesigner.Runtime.SharedInt> SetDifficulty;
	/// <summary>
	/// The int is converted implicitly to Behavior Designer's SharedInt for the event.
	/// </summary>
	public static void Difficulty(int value)
	{
		if (SetDifficulty != null)
		{
			SetDifficulty(value);
		}
	}

	public static event Event loadNextMission;
	public static void NextMission()
	{
		if (loadNextMission != null)
		{
			loadNextMission();
		}
	}

	public static event Event restartMission;
	public static void RestartLevel()
	{
		if (restartMission != null)
		{
			restartMission();
		}
	}

	public delegate void GenericDelegate<T>(T item);
	public delegate void Event();
}
