/*
 * On start, this object hides itself in daily missions, where it also hides the object named
 * ReplayBTN. The object named nextBtn also hides itself when the TryOuts pref is 1, and in every
 * other case the object is shown.
 */
using UnityEngine;
using WelbeVel;

public class DailyMissionCheck : MonoBehaviour
{
	private void Start()
	{
		if (Singleton<LoadInScenes>.Instance.isDailyMission)
		{
			base.gameObject.SetActive(false);
			GameObject.Find("ReplayBTN").SetActive(false);
		}
		else if (base.gameObject.name == "nextBtn" && PlayerPrefs.GetInt("TryOuts") == 1)
		{
			base.gameObject.SetActive(false);
			Debug.Log("---------------------普通任务");
		}
		else
		{
			base.gameObject.SetActive(true);
		}
	}

	private void Update()
	{
	}
}
