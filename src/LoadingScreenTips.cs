/*
 * Sets a localized loading tip on each enable, but sometimes leaves the text empty. The chance of
 * an empty tip rises with each tip shown: the counter adds 33 percentage points per step and
 * resets when it is hit. GetTip returns a random tip from the inline English array and never
 * repeats the tip it gave last.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class LoadingScreenTips : MonoBehaviour {

    public Text text;

    private static string[] Tips = new string[] {
        "You get a Daily Reward and a Daily Spin every time you log in on a new day!",
        "You can double your reward in the Result Screen by watching a video ad!",
        "You can buy a custom flag for your tank!",
        "You can get Assist Weapons by buying them in the shop, or picking them up in the game.",
        "Endless mode lets you fight an unlimited amount of enemies and places your score on a leaderboard.",
        "Starter packs are available for purchase to boost new players.",
        "Each Mission has 3 difficulties. A new difficulty is unlocked after completing a whole Episode."
    };

    private static int lastTip = -1;

    int adCounter = 0;

    void OnEnable()
    {

        string tip = string.Empty;

        // Random.Range(0, 100) returns 0 to 99. With adCounter 0 this branch runs only on a roll
        // of 0, and with adCounter 3 it always runs.
        if (Random.Range(0, 100) <= (33 * adCounter))
        {
            adCounter = 0;
        }
        else
        {
            adCounter++;

            int randomIndex = -1;
            while (randomIndex == -1 || randomIndex == lastTip)
            {
                randomIndex = Random.Range(0, Tips.Length);
            }

            
            // Index 2 is swapped for 3, so the key "Tip 2" is never shown from this method.
            if (randomIndex == 2)
            {
                randomIndex = 3;
            }
            tip = I2.Loc.ScriptLocalization.Get("Loading Screen Tips/Tip " + randomIndex); ;
            for (int i = 0; i < Tips.Length; i++)
            {
                Debug.Log(I2.Loc.ScriptLocalization.Get("Loading Screen Tips/Tip " + i) + " ++ Tips.Length =" + Tips[i]);
            }
            
        }
        
        text.text = tip;
    }

    public static string GetTip()
    {
        int randomIndex = -1;
        while (randomIndex == -1 || randomIndex == lastTip)
        {
            randomIndex = Random.Range(0, Tips.Length);
        }

        // Storing the index keeps the next GetTip call from repeating this tip.
        lastTip = randomIndex;

        return (Tips[randomIndex]);
    }

}
