/*
 * Each frame copies the sibling LoadingScreen's Progress into the bar fill and a whole-percent
 * label, so 0.456 becomes 45%.
 */
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.LoadingScreen;

public class ProgressBar : MonoBehaviour 
{
	public Image Bar;
	public Text Text;

	private LoadingScreen ls;
	void Start () 
	{
		ls = GetComponent<LoadingScreen>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (Bar != null)
		{
			Bar.fillAmount = ls.Progress;	
		}
		if (Text != null)
		{
			Text.text =  (int) (ls.Progress*100) + "%";
		}
	}
}
