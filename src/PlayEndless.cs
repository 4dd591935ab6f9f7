/*
 * A button that starts endless mode: on click it logs an analytics event, loads the endless scene
 * and reports progress to the SDK.
 */
using DentedPixel;
using UnityEngine;
using UnityEngine.Events;
using WelbeVel;
using WelbeVel.Analytics;
using WelbeVel.UI;
using ZenmerexTool;

[RequireComponent(typeof(UIButton))]
public class PlayEndless : MonoBehaviour
{
    protected UIButton UIButton;
    protected virtual void Awake()
    {
        UIButton = GetComponent<UIButton>();
        // RequireComponent ensures a UIButton exists for this listener.
        UIButton.onClick.AddListener(OnClick);
    }

    protected virtual void OnClick()
    {
        AnalyticsManager.CreateEvent("GameModes", "Endless");
        
        Debug.Log("======================))))))");        //进入无尽模式场景...

        Singleton<LoadInScenes>.Instance.LoadEndless();//载入无尽模式的关卡，载入场景

        UnityCallSDK.U3dCallSDKGameProgress("Endless", null, null, null, null); 

        // GetInt returns 0 for a missing key, so the extra progress report is sent once, on the
        // first click that finds no flag.
        if (PlayerPrefs.GetInt("EndlessFirst")==0)
        {
            PlayerPrefs.SetInt("EndlessFirst", 1);
            UnityCallSDK.U3dCallSDKGameProgress("EndlessPlayer", null, null, null, null);
        }
        

    }

    
}
