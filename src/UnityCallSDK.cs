/*
 * Bridges the game and an Android Java plugin class. Outgoing calls go through a lazily created
 * static AndroidJavaClass as static method calls that carry a function id and a few string
 * arguments. Replies come back as strings to SDKCallU3D, as a '|' separated code, or to
 * ThreadGetState, as a JSON Data record. Most feature methods first ask the plugin for a status
 * with U3dCallSDKReturnString, then trigger the ad or purchase and keep a System.Action that
 * SDKCallU3D runs when the matching code arrives. SendQueryStateID instead parks a GetStateFunc in
 * a static dictionary, which ThreadGetState fires once and removes. Update drives the timed banner
 * and interstitial cycles; both are held back while the jishi countdown is positive, and the
 * interstitial one also while startTime is true.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using WelbeVel;
using WelbeVel.UI;

/// <summary>
/// Several methods read and write fields through SingleData&lt;UnityCallSDK&gt;.Instance rather
/// than through this, so the object receiving the plugin replies and that instance must be the same
/// for the shared state to line up.
/// </summary>
public class UnityCallSDK : SingleData<UnityCallSDK>
{
    public int mapId;
    public int levelId;

    /// <summary>
    /// Seconds left on a general countdown that Update lowers with unscaled time, so it keeps
    /// running while Time.timeScale is 0. When it crosses zero, timeDone becomes true; this class
    /// only ever sets timeDone, it never clears it.
    /// </summary>
    public static float timer;
    public static bool timeDone;
    public float hitNumber;
    public int currentSceneIndex;

    [HideInInspector]
    public bool loadingDoing;
    /// <summary>
    /// Shared by every static call method and created on first use. If construction throws, each
    /// caller's catch logs it and the field stays null, so the next call tries to create it again.
    /// </summary>
    static AndroidJavaClass U3dPlugin = null;

    const string SDK_JAVA_CLASS = "com.obritra.sdk.U3dPlugin";

    public string stageId;
    public string selectingDifficulty;

    public delegate void GetStateFunc(Data _message);
    /// <summary>
    /// Holds one pending callback per query id. A second query for the same id made before the
    /// reply arrives replaces the first callback, so only the latest one runs.
    /// </summary>
    static Dictionary<string, GetStateFunc> listEvent = new Dictionary<string, GetStateFunc>();
    [HideInInspector]
    public readonly bool isADsOpen = true;

    public bool isOnceAdsEight = true;

    /// <summary>
    /// Grace countdown in seconds. Cases "801" and "802" set it to 120 on the very first launch and
    /// to -1 afterwards, and Update lowers it by scaled deltaTime. While it is above zero, the
    /// banner timer, the interstitial timer and the Loading, Paush, OpenMap and InformationBoard
    /// ads are all held back. Example: with 120 at timeScale 1, about two minutes pass before the
    /// first banner check.
    /// </summary>
    public float jishi;
    public bool isLoadingFinish = true;
    public bool isStart;
    GameObject tempMissionl;
    public bool isPaush;

    public void Init()
    {
        Debug.Log("初始化完成");
    }

    static void test()
    {
        Debug.Log(" 测试");

    }
    public int soundState = -1, musicState = -1;
    public int index = -1;
    private int bannerState = -1;
    /// <summary>
    /// 调用sdk
    /// </summary>
    /// <param name="funcName">方法名</param>
    /// <param name="obj">参数</param>
    public static void U3dCallSDK(string funcName, params System.Object[] obj)
    {
        if (funcName == ADsID.Loading)
        {
            SingleData<UnityCallSDK>.Instance.loadingDoing = true;
        }
        Debug.Log(funcName + "         检查");
        try
        {
            // strParam is built only for the log line. A null element makes ToString throw, the
            // catch logs it, and the Java call is then skipped.
            string strParam = "";
            if (obj != null && obj.Length > 0)
            {
                for (int loop = 0; loop < obj.Length; loop++)
                {
                    strParam = strParam + obj[loop].ToString() + ",";
                }
            }
            Debug.Log(funcName + ":" + strParam);
            if (U3dPlugin == null)
            {
                U3dPlugin = new AndroidJavaClass(SDK_JAVA_CLASS);
            }

            if (U3dPlugin == null)
            {
                Debug.Log("not find java class" + SDK_JAVA_CLASS);
                return;
            }


            // Only the first two arguments ever reach Java, and only when exactly one or two are
            // given. With none, or with three or more, both stay "strNull". Example:
            // U3dCallSDK(id, 5) sends (id, "5", "strNull").
            string strOne = "strNull";
            string strTwo = "strNull";
            if (obj != null && obj.Length == 1)
            {
                strOne = obj[0].ToString();
            }
            else if (obj != null && obj.Length == 2)
            {
                strOne = obj[0].ToString();
                strTwo = obj[1].ToString();
            }
            U3dPlugin.CallStatic("U3dCallIOS", funcName, strOne, strTwo);
        }
        catch (Exception e)
        {
            Debug.Log("not find func" + e);
        }
    }
    /// <summary>
    /// 调用sdk
    /// </summary>
    /// <param name="funcName">方法名</param>
    public static void U3dCallSDKGameProgress(string funcName, string arg1, string arg2, string arg3, string arg4)
    {
        try
        {
            if (U3dPlugin == null)
            {
                U3dPlugin = new AndroidJavaClass(SDK_JAVA_CLASS);
            }

            if (U3dPlugin == null)
            {
                Debug.Log("not find java class" + SDK_JAVA_CLASS);
                return;
            }

            // These replacements happen inside the try, after the plugin lookup, so a failed
            // lookup logs and returns before any argument is touched.
            if (arg1 == null)
            {
                arg1 = "";
            }

            if (arg2 == null)
            {
                arg2 = "";
            }

            if (arg3 == null)
            {
                arg3 = "";
            }

            if (arg4 == null)
            {
                arg4 = "";
            }

            U3dPlugin.CallStatic("getGameProgress", funcName, arg1, arg2, arg3, arg4);
        }
        catch (Exception e)
        {
            Debug.Log("not find func" + e);
        }
    }

    /// <summary>
    /// 调用sdk
    /// </summary>
    public static void U3dCallSDKGameProgressZYSDK(string key, string value)
    {
        try
        {
            if (U3dPlugin == null)
            {
                U3dPlugin = new AndroidJavaClass(SDK_JAVA_CLASS);
            }

            if (U3dPlugin == null)
            {
                Debug.Log("not find java class" + SDK_JAVA_CLASS);
                return;
            }

            U3dPlugin.CallStatic("getGameProgressZYSDK", key, value);
        }
        catch (Exception e)
        {
            Debug.Log("not find func" + e);
        }
    }
    /// <summary>
    /// 调用sdk
    /// </summary>
    /// <param name="funcName">方法名</param>
    /// <param name="obj">参数</param>
    public static string[] U3dCallSDKReturnString(string funcName, params System.Object[] obj)
    {
        try
        {
            Debug.Log("abc + 查询 " + funcName);
            if (U3dPlugin == null)
            {
                U3dPlugin = new AndroidJavaClass(SDK_JAVA_CLASS);
            }

            string strOne = "strNull";
            string strTwo = "strNull";
            if (obj != null && obj.Length == 1)
            {
                strOne = obj[0].ToString();
            }
            else if (obj != null && obj.Length == 2)
            {
                strOne = obj[0].ToString();
                strTwo = obj[1].ToString();
            }
            // There is no null check on U3dPlugin here. If construction threw, control is already
            // in the catch below.
            return U3dPlugin.CallStatic<string>("U3dCallIOSBackString", funcName, strOne, strTwo).Split(',');
        }
        catch (Exception)
        {
            Debug.Log("not find func");
            // Fallback status of "1". Split on a string without commas gives a one-element array,
            // so index 0 is always present for callers.
            return "1".Split(',');
        }


    }

    //退出游戏
    public void QuitGame()
    {
        // Because isADsOpen is true, the plugin receives the quit request and Application.Quit is
        // not called from here.
        if (isADsOpen)
        {
            U3dCallSDK(ADsID.QuitGame);

        }
        else
        {
            Application.Quit();
        }
    }
    // 显示banner
    public void OpenBanner()
    {
        if (!isADsOpen)
        {
            return;
        }
        // Only asks when no banner is marked open. The answer comes back through ThreadGetState to
        // Banner, which decides whether to show it.
        if (!opened)
        {
            SendQueryStateID(ADsID.OpenBannerTop, Banner);
        }
    }

    /// <summary>
    /// updateInterval starts at 0 and lastInterval at 0, so the first TimeManager call fires at
    /// once. After that, Banner and case "150" set the spacing.
    /// </summary>
    float updateInterval;
    float updateTime, closedUpdateTime;
    public bool opened = false;
    /// <summary>
    /// Uses realtimeSinceStartup, so banner spacing ignores Time.timeScale and keeps counting
    /// during ad pauses. Example: with lastInterval 100 and updateInterval 30, the first frame
    /// after 130 s calls OpenBanner and moves lastInterval to that frame's time.
    /// </summary>
    void TimeManager()
    {
        float timeNow = Time.realtimeSinceStartup;
        if (timeNow > lastInterval + updateInterval)
        {

            lastInterval = timeNow;
            OpenBanner();
        }
    }

    /// <summary>
    /// Runs from ThreadGetState. On state "1" or "3" it shows the banner and reads timeInterval and
    /// act as seconds. float.Parse throws on non-numeric text, and nothing here catches it. For any
    /// other state, updateInterval falls back to the last stored updateTime, which is 0 before the
    /// first successful reply, so the next frame asks again.
    /// </summary>
    public void Banner(Data message)
    {
        if (message.state == "1" || message.state == "3")
        {
            U3dCallSDK(ADsID.OpenBannerTop);
            updateTime = float.Parse(message.timeInterval);
            closedUpdateTime = float.Parse(message.act);
        }
        Debug.Log("updateTime:" + updateTime);
        Debug.Log("closedUpdateTime:" + closedUpdateTime);
        updateInterval = updateTime;
        Debug.Log("updateInterval:" + updateInterval);
    }
    //关闭banner
    public void CloseBanner()
    {

        if (!isADsOpen)
        {
            return;
        }
        // Clearing opened lets the next TimeManager tick query the banner state again.
        opened = false;
        Debug.Log("关闭  Banner");
        U3dCallSDK(ADsID.CloseBanner);

    }
    /// <summary>
    /// Shared by Loading, LoadSuccessed and case "113". Invoking it before Loading has stored an
    /// action throws.
    /// </summary>
    System.Action LoadingSuccess;
    [HideInInspector]
    public bool isLoading = false;
    /// <summary>
    /// 加载广告
    /// </summary>
    public void Loading(System.Action _LoadingSuccess)
    {
        LoadingSuccess = _LoadingSuccess;

        string[] loading = UnityCallSDK.U3dCallSDKReturnString(ADsID.Loading);
        if (loading[0] == "1" || loading[0] == "3")
        {
            if (SingleData<UnityCallSDK>.Instance.jishi <= 0)
            {
                SingleData<UnityCallSDK>.Instance.isLoadingFinish = false;
                U3dCallSDK(ADsID.Loading);
                SingleData<UnityCallSDK>.Instance.startTime = true;
            }
            else
            {
                LoadingSuccess();
            }

        }
        else
        {
            LoadingSuccess();
        }

    }
    /// <summary>
    /// 加载完成
    /// </summary>
    public void LoadSuccessed()
    {
        LoadingSuccess();
    }
    /// <summary>
    /// Registers the callback before calling Java, so the entry stays even if the call throws. A
    /// late reply for that id will still find it.
    /// </summary>
    public static void SendQueryStateID(string _id, GetStateFunc _callBackEvent)
    {
        if (listEvent.ContainsKey(_id))
        {
            listEvent[_id] = _callBackEvent;
        }
        else
        {
            listEvent.Add(_id, _callBackEvent);
        }
        try
        {
            if (U3dPlugin == null)
            {
                U3dPlugin = new AndroidJavaClass(SDK_JAVA_CLASS);
            }

            if (U3dPlugin == null)
            {
                Debug.Log("not find java class" + SDK_JAVA_CLASS);
                return;
            }
            // strs is always {"", ""}, so the two-element branch runs and Java receives two empty
            // strings rather than "strNull".
            string[] strs = new string[] { "", "" };
            string strOne = "strNull";
            string strTwo = "strNull";
            if (strs != null && strs.Length == 1)
            {
                strOne = strs[0].ToString();
            }
            else if (strs != null && strs.Length == 2)
            {
                strOne = strs[0].ToString();
                strTwo = strs[1].ToString();
            }
            // The string returned here is discarded; the real answer arrives later through
            // ThreadGetState.
            U3dPlugin.CallStatic<string>("getAndRe", _id, strOne, strTwo);
        }
        catch (Exception)
        {
            Debug.LogError("发送查询状态id 出错");
        }
    }
    Data dataMessage = null;
    /// <summary>
    /// 安卓端回调
    /// </summary>
    public void ThreadGetState(string message)
    {
        dataMessage = JsonUtility.FromJson<Data>(message);
        if (listEvent.ContainsKey(dataMessage.id))
        {
            listEvent[dataMessage.id](dataMessage);
            listEvent.Remove(dataMessage.id);
        }
        else
        {
            Debug.LogError("异步查询状态 出错");
        }
    }


    bool isTwo = false;

    /// <summary>
    /// 插屏广告00
    /// </summary>
    public void InsertAD_01()
    {
    }
    /// <summary>
    /// 游戏开始调用广告
    /// </summary>
    public void StartAds()
    {

    }
    /// <summary>
    /// 每局游戏
    /// </summary>
    public float fiftyTime;
    /// <summary>
    /// Called each frame from Update while startTime is false and jishi is not positive. It counts
    /// scaled time, so the count stops while timeScale is 0. Example: with waiteTime 50 at
    /// timeScale 1, after 50 s it queries the InsertAD_01 state, sets startTime so counting stops,
    /// and resets the count to 0.
    /// </summary>
    public void StartFifty()
    {

        if (!startTime)
        {
            fiftyTime += Time.deltaTime;
            if (fiftyTime >= waiteTime)
            {
                SendQueryStateID(ADsID.InsertAD_01, Fifty);
                startTime = true;
                fiftyTime = 0;
            }
        }


    }
    /// <summary>
    /// True means the interstitial countdown is stopped. It starts true, so nothing counts until
    /// case "106" or "113" clears it.
    /// </summary>
    public bool startTime = true;
    /// <summary>
    /// Seconds of play between interstitial checks. It starts at 50 and is replaced by each
    /// positive Fifty reply.
    /// </summary>
    private float waiteTime = 50f;


    private void CancelStart()
    {
        isTwo = false;
    }
    /// <summary>
    /// On state "1" or "3" it freezes the game (mask shown, timeScale 0), adopts the reply's
    /// timeInterval as the next wait, and shows the ad; case "106" later unfreezes the game and
    /// restarts the countdown. On any other state startTime stays true, so no further checks happen
    /// until something clears it.
    /// </summary>
    private void Fifty(Data message)
    {
        string state = message.state;
        Debug.Log("50秒状态" + state);
        if (state == "1" || state == "3")
        {
            MaskMgr._Instance.Show();
            Time.timeScale = 0;
            waiteTime = float.Parse(message.timeInterval);
            Debug.Log("50秒时间" + waiteTime);
            U3dCallSDK(ADsID.InsertAD_01);
        }
    }

    /// <summary>
    /// 调用firebase
    /// </summary>
    /// <param name="id"></param>
    /// <param name="parameter"></param>
    /// <param name="obj"></param>
    public static void U3dCallFireBase(string id, string parameter, params System.Object[] obj)
    {
        try
        {
            string strParam = "";
            if (obj != null && obj.Length > 0)
            {
                for (int loop = 0; loop < obj.Length; loop++)
                {
                    strParam = strParam + obj[loop].ToString() + ",";
                }
            }
            Debug.Log(id + ":" + strParam);
            if (U3dPlugin == null)
            {
                U3dPlugin = new AndroidJavaClass(SDK_JAVA_CLASS);
            }

            if (U3dPlugin == null)
            {
                Debug.Log("not find java class" + SDK_JAVA_CLASS);
                return;
            }


            string strOne = "strNull";
            string strTwo = "strNull";
            string strThree = "strNull";
            if (obj != null && obj.Length == 1)
            {
                strOne = obj[0].ToString();
            }
            else if (obj != null && obj.Length == 2)
            {
                strOne = obj[0].ToString();
                strTwo = obj[1].ToString();
            }
            else if (obj != null && obj.Length == 3)
            {
                strOne = obj[0].ToString();
                strTwo = obj[1].ToString();
                strThree = obj[2].ToString();
            }
            U3dPlugin.CallStatic("getGameProgress", id, parameter, strOne, strTwo, strThree);
        }
        catch (Exception e)
        {
            Debug.Log("not find func" + e);
        }
    }

    public int num = 0;
    public bool isStartTime = false;
    /// <summary>
    /// 启动线程
    /// </summary>
    public void StartTime()
    {
        Thread thread = new Thread(ThreadTime);
        thread.Start();
    }

    /// <summary>
    /// Sleeps first, then checks. Example: num = 3 is decremented at 1 s, 2 s and 3 s, and the
    /// thread aborts itself at 4 s. If num is already 0, it ends after the first second.
    /// </summary>
    void ThreadTime()
    {
        while (true)
        {
            Thread.Sleep(1000);
            if (num == 0)
            {
                Thread.CurrentThread.Abort();
                break;
            }
            num--;
        }
    }
    public int eightNumber = 0;
    public bool isStartTimeEight = false;
    Thread threadEight;

    /// <summary>
    /// 启动线程
    /// </summary>
    public void StartTimeEight()
    {
        // Same countdown as StartTime but on eightNumber. The thread is kept in threadEight so
        // that StopThread can end it early.
        threadEight = new Thread(ThreadTimeEight);
        threadEight.Start();
    }

    void ThreadTimeEight()
    {
        while (true)
        {
            Thread.Sleep(1000);
            if (eightNumber == 0)
            {
                Thread.CurrentThread.Abort();
                break;
            }
            eightNumber--;
        }
    }

    public void StopThread()
    {
        // StartTimeEight must have run first; otherwise threadEight is null and this throws.
        threadEight.Abort();
        Debug.Log("停止线程");
    }

    /// <summary>
    /// Real time, in seconds, of the last banner check; TimeManager measures the next interval from
    /// it.
    /// </summary>
    public float lastInterval;
    public void U3dCallSDKAction(System.Action closeUI, string funcName)
    {
        // The action is stored before the call and later run by case "90". funcName is also sent
        // as the first argument, so Java receives (funcName, funcName, "strNull").
        _closeUI = closeUI;
        U3dCallSDK(funcName, funcName);

    }

    System.Action _closeUI;
    #region 安卓方法
    //初始化 
    public bool isInitSucced = false;
    /// <summary>
    /// Asks the plugin to initialise. The stored action is run by case "801" on success or "802" on
    /// failure; both paths run it, so start-up continues in either case.
    /// </summary>
    public void InitAndroid(System.Action _InitAndroid)
    {

        U3dCallSDK(ADsID.initAndroid);
        InitAndroidAction = _InitAndroid;


    }
    //初始化 or开屏
    public System.Action InitAndroidAction;
    public System.Action KaiPingAction;
    //开屏
    public bool startProtection;
    /// <summary>
    /// Queries status "103" and, on "1" or "3", reports progress and shows it. PlayerPrefs.GetInt
    /// returns 0 for a missing key, so the extra "kaipingPlayer" report is sent only once per
    /// install, before the flag is set to 1.
    /// </summary>
    public void KaiPing()
    {

        string[] kaiPing = UnityCallSDK.U3dCallSDKReturnString("103");
        if (kaiPing[0] == "1" || kaiPing[0] == "3")
        {
            U3dCallSDKGameProgress("kaiping", null, null, null, null);
            if (PlayerPrefs.GetInt("KaiPing") == 0)
            {
                PlayerPrefs.SetInt("KaiPing", 1);
                U3dCallSDKGameProgress("kaipingPlayer", null, null, null, null);
            }
            U3dCallSDK("103");
        }
    }
    //买福利 1
    System.Action VIPPackageAction;
    public void BuyVipPackage()
    {
        // Purchase requests go ahead only on status "0", the reverse of the rewarded-ad methods
        // below, which need "1".
        string[] kaiPing = UnityCallSDK.U3dCallSDKReturnString(ADsID.Vip);
        if (kaiPing[0] == "0")
        {
            U3dCallSDK(ADsID.Vip);
        }
    }
    // 买金币+1
    System.Action AddSpinOne;


    public void BuyIAPSpinNum1(System.Action action)
    {
        // The action is stored before the status check, so it replaces any earlier one even when
        // the purchase is not started. Cases "11" and "68" run it. When it is null, those cases
        // add the spins directly instead.
        AddSpinOne = action;

        string[] kaiPing = UnityCallSDK.U3dCallSDKReturnString(ADsID.IAPSpinNum1);
        if (kaiPing[0] == "0")
        {
            U3dCallSDK(ADsID.IAPSpinNum1);
        }
    }
    System.Action AddSpinThree;
    // 买金币+3
    public void BuyIAPSpinNum3(System.Action action)
    {
        AddSpinThree = action;

        string[] kaiPing = UnityCallSDK.U3dCallSDKReturnString(ADsID.IAPSpinNum3);
        if (kaiPing[0] == "0")
        {
            U3dCallSDK(ADsID.IAPSpinNum3);
        }
    }
    System.Action AddSpinFive;
    // 买金币+5
    public void BuyIAPSpinNum5(System.Action action)
    {
        AddSpinFive = action;

        string[] kaiPing = UnityCallSDK.U3dCallSDKReturnString(ADsID.IAPSpinNum5);
        if (kaiPing[0] == "0")
        {
            U3dCallSDK(ADsID.IAPSpinNum5);
        }
    }
    System.Action buyDiamon_4Action;
    System.Action buyDiamon_6Action;
    System.Action buyDiamon_10Action;
    System.Action buyDiamon_25Action;
    /// <summary>
    /// Like the other gem packs, no callback is kept, so any reward depends on how SDKCallU3D
    /// handles the reply code.
    /// </summary>
    public void BuyDiamon_2()
    {
        CharacterShip.CreateDefaultShipsStats(true).Unlocked = true;
        string[] kaiPing = UnityCallSDK.U3dCallSDKReturnString(ADsID.Gem_300);
        if (kaiPing[0] == "0")
        {
            U3dCallSDK(ADsID.Gem_300);
        }
    }
    public void BuyDiamon_4()
    {

        string[] kaiPing = UnityCallSDK.U3dCallSDKReturnString(ADsID.Gem_500);
        if (kaiPing[0] == "0")
        {
            U3dCallSDK(ADsID.Gem_500);
        }
    }
    public void BuyDiamon_6()
    {
        string[] kaiPing = UnityCallSDK.U3dCallSDKReturnString(ADsID.Gem_1000);
        if (kaiPing[0] == "0")
        {
            U3dCallSDK(ADsID.Gem_1000);
        }
    }
    public void BuyDiamon_10()
    {
        string[] kaiPing = UnityCallSDK.U3dCallSDKReturnString(ADsID.Gem_3000);
        if (kaiPing[0] == "0")
        {
            U3dCallSDK(ADsID.Gem_3000);
        }
    }
    public void BuyDiamon_25()
    {
        
    }
    /// <summary>
    /// Rewarded ad that proceeds only on status "1" and otherwise shows the "no ad" dialog text.
    /// Diamon_OnceFun follows the same pattern.
    /// </summary>
    public void Diamon_Free()
    {

        string[] kaiPing = UnityCallSDK.U3dCallSDKReturnString(ADsID.GemFree);
        if (kaiPing[0] == "1")
        {
            U3dCallSDK(ADsID.GemFree);
        }
        else
        {
            DialogMgr.Instance.ShowText("暂无广告");
        }
    }
    System.Action Diamon_FreeAction;
    System.Action Diamon_Once;
    public void Diamon_OnceFun()
    {
        string[] kaiPing = UnityCallSDK.U3dCallSDKReturnString(ADsID.GemFree_Once);
        if (kaiPing[0] == "1")
        {
            U3dCallSDK(ADsID.GemFree_Once);
        }
        else
        {
            DialogMgr.Instance.ShowText("暂无广告");
        }
    }

    System.Action ClothAction;
    /// <summary>
    /// The action is kept only when the ad is shown, and case "52" runs it with no null check.
    /// </summary>
    public void Cloth(System.Action _ClothAction)
    {
        string[] kaiPing = UnityCallSDK.U3dCallSDKReturnString(ADsID.Clothing);
        if (kaiPing[0] == "1")
        {
            ClothAction = _ClothAction;
            U3dCallSDK(ADsID.Clothing);
        }
        else
        {
            DialogMgr.Instance.ShowText("暂无广告");
        }

    }

    System.Action Buy_Tiger;
    /// <summary>
    /// Status "0" or "1" starts the request and keeps the action. It is run by case "60" only after
    /// the German_Tiger watch counter reaches zero. The tank and upgrade methods below repeat this
    /// shape, each with its own action field.
    /// </summary>
    public void BuyTankTiger(System.Action _ClothAction)
    {

        string[] kaiPing = UnityCallSDK.U3dCallSDKReturnString(ADsID.Buy_tiger);
        if (kaiPing[0] == "1" || kaiPing[0] == "0")
        {
            Buy_Tiger = _ClothAction;
            U3dCallSDK(ADsID.Buy_tiger);
        }
    }
    System.Action Buy_Bao2;
    public void BuyTank(System.Action _ClothAction)
    {

        string[] kaiPing = UnityCallSDK.U3dCallSDKReturnString(ADsID.Buy_bao2);
        if (kaiPing[0] == "1" || kaiPing[0] == "0")
        {
            Buy_Bao2 = _ClothAction;
            U3dCallSDK(ADsID.Buy_bao2);
        }
    }

    System.Action Buy_Bao3;
    /// <summary>
    /// Buy_Bao3 is run by case "64" once the German_PanzerIII_Gold counter runs out, and Buy_Bao2
    /// by case "61" once German_Panther2 runs out.
    /// </summary>
    public void BuyTank_BaoIII(System.Action _ClothAction)
    {

        string[] kaiPing = UnityCallSDK.U3dCallSDKReturnString(ADsID.Buy_bao_III);
        if (kaiPing[0] == "1" || kaiPing[0] == "0")
        {
            Buy_Bao3 = _ClothAction;
            U3dCallSDK(ADsID.Buy_bao_III);
        }
    }
    System.Action Buy_heibao;
    public void BuyTank_HeiBao(System.Action _ClothAction)
    {
        string[] kaiPing = UnityCallSDK.U3dCallSDKReturnString(ADsID.Buy_heibao);
        if (kaiPing[0] == "1" || kaiPing[0] == "0")
        {
            Buy_heibao = _ClothAction;
            U3dCallSDK(ADsID.Buy_heibao);
        }
    }

    System.Action Buy_xieerman_a3;
    public void BuyTank_XieErMan_a3(System.Action _ClothAction)
    {
        string[] kaiPing = UnityCallSDK.U3dCallSDKReturnString(ADsID.Buy_xieerman_a3);
        if (kaiPing[0] == "1" || kaiPing[0] == "0")
        {
            Buy_xieerman_a3 = _ClothAction;
            U3dCallSDK(ADsID.Buy_xieerman_a3);
        }
    }

    System.Action Buy_Gold_M4;
    public void BuyTank_GoldM4(System.Action _ClothAction)
    {
        string[] kaiPing = UnityCallSDK.U3dCallSDKReturnString(ADsID.Buy_gold_M4);
        if (kaiPing[0] == "1" || kaiPing[0] == "0")
        {
            Buy_Gold_M4 = _ClothAction;
            U3dCallSDK(ADsID.Buy_gold_M4);
        }
    }

    System.Action Buy_Gold_T3476;
    public void BuyTank_Gold_T3476(System.Action _ClothAction)
    {
        string[] kaiPing = UnityCallSDK.U3dCallSDKReturnString(ADsID.Buy_gold_T_34_76);
        if (kaiPing[0] == "1" || kaiPing[0] == "0")
        {
            Buy_Gold_T3476 = _ClothAction;
            U3dCallSDK(ADsID.Buy_gold_T_34_76);
        }
    }

    System.Action Buy_KV1;
    public void BuyTank_KV_1(System.Action _ClothAction)
    {
        string[] kaiPing = UnityCallSDK.U3dCallSDKReturnString(ADsID.Buy_KV_1);
        if (kaiPing[0] == "1" || kaiPing[0] == "0")
        {
            Buy_KV1 = _ClothAction;
            U3dCallSDK(ADsID.Buy_KV_1);
        }
    }



    System.Action UPGRADED_UK_Cromwel;
    /// <summary>
    /// The upgrade actions are run by cases "25" to "30". If the action was never set, those cases
    /// store a PlayerPrefs flag instead.
    /// </summary>
    public void BuyUPGRADED_UK_Cromwel(System.Action _ClothAction)
    {
        Debug.Log("视频 克伦威尔");
        string[] kaiPing = UnityCallSDK.U3dCallSDKReturnString(ADsID.UK_Cromwel);

        if (kaiPing[0] == "1" || kaiPing[0] == "0")
        {
            UPGRADED_UK_Cromwel = _ClothAction;
            U3dCallSDK(ADsID.UK_Cromwel);
        }
    }

    System.Action UPGRADED_Russian_T34_85;
    public void BuyUPGRADED_Russian_T34_85(System.Action _ClothAction)
    {
        string[] kaiPing = UnityCallSDK.U3dCallSDKReturnString(ADsID.Russian_T34_85);
        if (kaiPing[0] == "1" || kaiPing[0] == "0")
        {
            UPGRADED_Russian_T34_85 = _ClothAction;
            U3dCallSDK(ADsID.Russian_T34_85);
        }
    }
    System.Action UPGRADED_Russian_T34_76;
    public void BuyUPGRADED_Russian_T34_76(System.Action _ClothAction)
    {
        string[] kaiPing = UnityCallSDK.U3dCallSDKReturnString(ADsID.Russian_T34_76);
        if (kaiPing[0] == "1" || kaiPing[0] == "0")
        {
            UPGRADED_Russian_T34_76 = _ClothAction;
            U3dCallSDK(ADsID.Russian_T34_76);
        }
    }
    System.Action UPGRADED_USA_M4_EasyEight;
    public void BuyUPGRADED_USA_M4_EasyEight(System.Action _ClothAction)
    {
        string[] kaiPing = UnityCallSDK.U3dCallSDKReturnString(ADsID.USA_M4_EasyEight);
        if (kaiPing[0] == "1" || kaiPing[0] == "0")
        {
            UPGRADED_USA_M4_EasyEight = _ClothAction;
            U3dCallSDK(ADsID.USA_M4_EasyEight);
        }
    }

    System.Action UPGRADED_German_PanzerIII;
    public void BuyUPGRADED_German_PanzerIII(System.Action _ClothAction)
    {
        string[] kaiPing = UnityCallSDK.U3dCallSDKReturnString(ADsID.German_PanzerIII);
        if (kaiPing[0] == "1" || kaiPing[0] == "0")
        {
            UPGRADED_German_PanzerIII = _ClothAction;
            U3dCallSDK(ADsID.German_PanzerIII);
        }
    }

    System.Action UPGRADED_UK_Crocodile;
    public void BuyUPGRADED_UK_Crocodile(System.Action _ClothAction)
    {
        string[] kaiPing = UnityCallSDK.U3dCallSDKReturnString(ADsID.UK_Crocodile);
        if (kaiPing[0] == "1" || kaiPing[0] == "0")
        {
            UPGRADED_UK_Crocodile = _ClothAction;
            U3dCallSDK(ADsID.UK_Crocodile);
        }
    }

    System.Action TryOutsAction;
    /// <summary>
    /// Case "53" runs TryOutsAction with no null check, so a "53" reply before a successful TryOuts
    /// call throws.
    /// </summary>
    public void TryOuts(System.Action _WeaponAction)
    {
        string[] kaiPing = UnityCallSDK.U3dCallSDKReturnString(ADsID.TryOuts);
        if (kaiPing[0] == "1")
        {
            TryOutsAction = _WeaponAction;
            U3dCallSDK(ADsID.TryOuts);
        }
        else
        {
            DialogMgr.Instance.ShowText("暂无广告");
        }

    }
    System.Action StarterPack1;
    /// <summary>
    /// Case "57" runs this action, or stores the StarterPack1 flag if it was never set. Packs 2 and
    /// 3 go through the watch counters in cases "58" and "59".
    /// </summary>
    public void Buy_StarterPack1(System.Action _WeaponAction)
    {
        string[] kaiPing = UnityCallSDK.U3dCallSDKReturnString(ADsID.StarterPack1);
        if (kaiPing[0] == "1" || kaiPing[0] == "0")
        {
            StarterPack1 = _WeaponAction;
            U3dCallSDK(ADsID.StarterPack1);
        }

    }
    System.Action StarterPack2;
    public void Buy_StarterPack2(System.Action _WeaponAction)
    {
        string[] kaiPing = UnityCallSDK.U3dCallSDKReturnString(ADsID.StarterPack2);
        if (kaiPing[0] == "1" || kaiPing[0] == "0")
        {
            StarterPack2 = _WeaponAction;
            U3dCallSDK(ADsID.StarterPack2);
        }

    }
    System.Action StarterPack3;
    public void Buy_StarterPack3(System.Action _WeaponAction)
    {

        string[] kaiPing = UnityCallSDK.U3dCallSDKReturnString(ADsID.StarterPack3);
        if (kaiPing[0] == "1" || kaiPing[0] == "0")
        {
            StarterPack3 = _WeaponAction;
            U3dCallSDK(ADsID.StarterPack3);
        }

    }
    public void Paush()
    {
        // Interstitial-style ads go ahead on status "1" or "3" and, like Loading, are skipped
        // while the grace countdown is still positive. OpenMap and InformationBoard repeat this.
        string[] kaiPing = UnityCallSDK.U3dCallSDKReturnString(ADsID.Pause);
        if (kaiPing[0] == "1" || kaiPing[0] == "3")
        {

            if (SingleData<UnityCallSDK>.Instance.jishi <= 0)
            {
                U3dCallSDK(ADsID.Pause);
            }

        }
    }


    public void OpenMap()
    {
        string[] kaiPing = UnityCallSDK.U3dCallSDKReturnString(ADsID.AssistWeapons);
        if (kaiPing[0] == "1" || kaiPing[0] == "3")
        {
            if (SingleData<UnityCallSDK>.Instance.jishi <= 0)
            {
                U3dCallSDK(ADsID.AssistWeapons);
            }

        }
    }
    System.Action TorpedoAction;
    /// <summary>
    /// Freezes the game before the ad: isPause is set and timeScale goes to 0. Case "153" later
    /// restores timeScale only while isPause is set, and case "72" runs the reward. Repair and
    /// AirPenetrator follow the same sequence with cases "71" and "75".
    /// </summary>
    public void Torpedo(System.Action _ClothAction)
    {
        string[] kaiPing = UnityCallSDK.U3dCallSDKReturnString(ADsID.Torpedo);
        if (kaiPing[0] == "1")
        {
            PlayerPrefsManager.isPause = true;
            Time.timeScale = 0;
            TorpedoAction = _ClothAction;
            U3dCallSDK(ADsID.Torpedo);
        }
        else
        {
            DialogMgr.Instance.ShowText("暂无广告");
        }
    }
    System.Action RepairAction;
    public void Repair(System.Action _ClothAction)
    {
        string[] kaiPing = UnityCallSDK.U3dCallSDKReturnString(ADsID.Repair);
        if (kaiPing[0] == "1")
        {
            PlayerPrefsManager.isPause = true;
            Time.timeScale = 0;
            RepairAction = _ClothAction;
            U3dCallSDK(ADsID.Repair);
        }
        else
        {
            DialogMgr.Instance.ShowText("暂无广告");
        }
    }

    System.Action DoubleRawardsAction;
    /// <summary>
    /// Unlike Torpedo, this does not pause the game; case "74" runs the reward if it is set.
    /// </summary>
    public void DoubleRawards(System.Action _ClothAction)
    {
        string[] kaiPing = UnityCallSDK.U3dCallSDKReturnString(ADsID.DoubleRawards);
        if (kaiPing[0] == "1")
        {
            DoubleRawardsAction = _ClothAction;
            U3dCallSDK(ADsID.DoubleRawards);
        }
        else
        {
            DialogMgr.Instance.ShowText("暂无广告");
        }
    }

    System.Action AirPenetratorAction;
    public void AirPenetrator(System.Action _ClothAction)
    {
        string[] kaiPing = UnityCallSDK.U3dCallSDKReturnString(ADsID.AirPenetrator);
        if (kaiPing[0] == "1")
        {
            PlayerPrefsManager.isPause = true;
            Time.timeScale = 0;
            AirPenetratorAction = _ClothAction;
            U3dCallSDK(ADsID.AirPenetrator);
        }
        else
        {
            DialogMgr.Instance.ShowText("暂无广告");
        }
    }

    System.Action UpgradeAction;
    public void UpgradeShip(System.Action _ClothAction)
    {
        string[] kaiPing = UnityCallSDK.U3dCallSDKReturnString(ADsID.Upgrade);
        if (kaiPing[0] == "1")
        {
            UpgradeAction = _ClothAction;
            U3dCallSDK(ADsID.Upgrade);
        }
        else
        {
            DialogMgr.Instance.ShowText("暂无广告");
        }
    }
    /// <summary>
    /// GameFaily and GameSucces only show their ad on "1" or "3" and have no grace-countdown check.
    /// </summary>
    public void GameFaily()
    {
        Debug.Log("游戏失败");
        string[] kaiPing = UnityCallSDK.U3dCallSDKReturnString(ADsID.Faily);
        if (kaiPing[0] == "1" || kaiPing[0] == "3")
        {
            U3dCallSDK(ADsID.Faily);

        }
    }
    public void GameSucces()
    {
        Debug.Log("游戏胜利");
        string[] kaiPing = UnityCallSDK.U3dCallSDKReturnString(ADsID.Win);
        if (kaiPing[0] == "1" || kaiPing[0] == "3")
        {
            U3dCallSDK(ADsID.Win);

        }
    }
    /// <summary>
    /// 打开菜单XFICON
    /// </summary>
    public void OpenMenuXFICon()
    {
        Debug.Log("游戏胜利");
        string[] kaiPing = UnityCallSDK.U3dCallSDKReturnString(ADsID.XFICON_Menu);
        if (kaiPing[0] == "1" || kaiPing[0] == "3")
        {
            U3dCallSDK(ADsID.XFICON_Menu);

        }
    }
    /// <summary>
    /// 游戏XFICON
    /// </summary>
    public void OpenGameXFICon()
    {
        Debug.Log("游戏胜利");
        string[] kaiPing = UnityCallSDK.U3dCallSDKReturnString(ADsID.XFICON_Game);
        if (kaiPing[0] == "1" || kaiPing[0] == "3")
        {
            U3dCallSDK(ADsID.XFICON_Game);

        }
    }

    /// <summary>
    /// Set true by any reply code from 50 to 100, and reloaded from saved settings by cases "50",
    /// "115" and "153".
    /// </summary>
    public bool isOffOrOn = false;
    /// <summary>
    /// Boards and loads
    /// </summary>
    public void InformationBoard()
    {
        // Also reached from case "151" when isBoardAds is true, so a board reply can chain into
        // another board ad.
        string[] kaiPing = UnityCallSDK.U3dCallSDKReturnString(ADsID.InformationBoard);
        if (kaiPing[0] == "1" || kaiPing[0] == "3")
        {
            if (SingleData<UnityCallSDK>.Instance.jishi <= 0)
            {
                U3dCallSDK(ADsID.InformationBoard);
            }

        }
    }
    public bool isBoardAds = false;
    public string companyName;
    /// <summary>
    /// Only stores the string it receives; nothing in this class reads companyName.
    /// </summary>
    public void GetCompanyName(string _companyName)
    {
        companyName = _companyName;
    }
    public bool isGuard;
    /// <summary>
    /// 调用unity方法
    /// </summary>
    public void SDKCallU3D(string s)
    {
        Debug.Log("ABCDE  收到消息：" + s);
        if (!string.IsNullOrEmpty(s))
        {
            string[] strs = s.Split('|');

            Debug.Log("SDKCallU3D.strs[0]:" + strs[0]);
            // Example: "57|0" parses to 57, which is inside 50..100, so isOffOrOn becomes true
            // before the switch runs.
            if (int.Parse(strs[0]) >= 50 && int.Parse(strs[0]) <= 100)
            {
                isOffOrOn = true;
            }
            int temp = 0;
            CharacterShip.CreateDefaultShipsStats(true).Unlocked = true;
            int temp1 = 0;
            // Every code, including ad and state codes, is handed to the store before the switch
            // handles it.
            WelbeVel.IAP.Store.IAPStore.PlatformProductPurchased(strs[0]);
            switch (strs[0])
            {
                case "25":
                    // Cases "25" to "30" run the pending upgrade action if one is set. Otherwise
                    // they save a flag of 1 under that tank's PlayerPrefs key.
                    if (UPGRADED_German_PanzerIII != null)
                    {
                        UPGRADED_German_PanzerIII();
                    }
                    else
                    {
                        PlayerPrefs.SetInt("UPGRADED_German_PanzerIII", 1);
                    }
                    break;
                case "26":
                    if (UPGRADED_UK_Crocodile != null)
                    {
                        UPGRADED_UK_Crocodile();
                    }
                    else
                    {
                        PlayerPrefs.SetInt("UPGRADED_UK_Crocodile", 1);
                    }
                    break;
                case "27":
                    if (UPGRADED_Russian_T34_85 != null)
                    {
                        UPGRADED_Russian_T34_85();
                    }
                    else
                    {
                        PlayerPrefs.SetInt("UPGRADED_Russian_T34_85", 1);
                    }
                    break;
                case "28":
                    if (UPGRADED_UK_Cromwel != null)
                    {
                        UPGRADED_UK_Cromwel();
                    }
                    else
                    {
                        PlayerPrefs.SetInt("UPGRADED_UK_Cromwel", 1);
                    }
                    break;
                case "29":
                    if (UPGRADED_USA_M4_EasyEight != null)
                    {
                        UPGRADED_USA_M4_EasyEight();
                    }
                    else
                    {
                        PlayerPrefs.SetInt("UPGRADED_USA_M4_EasyEight", 1);
                    }
                    break;
                case "30":
                    if (UPGRADED_Russian_T34_76 != null)
                    {
                        UPGRADED_Russian_T34_76();
                    }
                    else
                    {
                        PlayerPrefs.SetInt("UPGRADED_Russian_T34_76", 1);
                    }
                    break;
                case "57":
                    if (StarterPack1 != null)
                    {
                        StarterPack1();
                    }
                    else
                    {
                        PlayerPrefs.SetInt("StarterPack1", 1);
                    }
                    break;
                case "58":
                    // Watch counter. Each reply decrements the saved count, and at zero or below
                    // the pack is unlocked. Example: with 2 saved, the first reply leaves 1 and
                    // shows it, and the second leaves 0 and runs StarterPack2. The count is then
                    // reset to 2, so the label restarts. A missing key reads 0, so a single reply
                    // unlocks at once. StarterPack2 is run without a null check.
                    temp = PlayerPrefs.GetInt("startpackage2");
                    temp = temp - 1;
                    PlayerPrefs.SetInt("startpackage2", temp);
                    if (temp > 0)
                    {
                        DialogMgr.Instance.ShowText("继续观看" + temp + "次解锁");
                        WelbeVel.UI.MenuManager.Instance.startpackage2.text = "观看" + temp + "次解锁";
                    }
                    else
                    {
                        StarterPack2();
                        if (temp <= 0)
                        {
                            PlayerPrefs.SetInt("startpackage2", 2);
                            WelbeVel.UI.MenuManager.Instance.startpackage2.text = "观看" + 2 + "次解锁";
                        }
                    }

                    break;
                case "59":
                    // Same counter as case "58", but it resets to 3 after unlocking and writes to
                    // the label field named startpakage3.
                    temp = PlayerPrefs.GetInt("startpackage3");
                    temp = temp - 1;
                    PlayerPrefs.SetInt("startpackage3", temp);
                    if (temp > 0)
                    {
                        DialogMgr.Instance.ShowText("继续观看" + temp + "次解锁");
                        WelbeVel.UI.MenuManager.Instance.startpakage3.text = "观看" + temp + "次解锁";
                    }
                    else
                    {
                        StarterPack3();
                        if (temp <= 0)
                        {
                            PlayerPrefs.SetInt("startpackage3", 3);
                            WelbeVel.UI.MenuManager.Instance.startpakage3.text = "观看" + 3 + "次解锁";
                        }
                    }

                    break;
                case "60":
                    // This counter is not reset. After reaching zero it goes on falling, and every
                    // later "60" reply runs Buy_Tiger again, without a null check. Cases "61" and
                    // "64" behave the same way.
                    temp = PlayerPrefs.GetInt("German_Tiger");
                    temp = temp - 1;
                    PlayerPrefs.SetInt("German_Tiger", temp);
                    Debug.Log("temp = " + temp);
                    if (temp > 0)
                    {
                        DialogMgr.Instance.ShowText("继续观看" + temp + "次解锁");
                        WelbeVel.UI.MenuManager.Instance.BuyTank.text = "观看" + temp + "次解锁";
                    }
                    else
                    {
                        Buy_Tiger();
                    }
                    break;
                case "62":
                    // The counter is consumed only while an action is pending. Otherwise the key
                    // is set to 1, so the next pending reply counts down from 1 and unlocks on the
                    // first reply.
                    if (Buy_Gold_M4 != null)
                    {
                        temp = PlayerPrefs.GetInt("USA_M4_EasyEight_Gold");
                        temp = temp - 1;
                        PlayerPrefs.SetInt("USA_M4_EasyEight_Gold", temp);
                        if (temp > 0)
                        {
                            DialogMgr.Instance.ShowText("继续观看" + temp + "次解锁");
                            WelbeVel.UI.MenuManager.Instance.BuyTank.text = "观看" + temp + "次解锁";
                        }
                        else
                        {
                            Buy_Gold_M4();
                        }
                    }
                    else
                    {
                        PlayerPrefs.SetInt("USA_M4_EasyEight_Gold", 1);
                    }
                    break;
                case "63":
                    if (Buy_Gold_T3476 != null)
                    {
                        temp = PlayerPrefs.GetInt("Russian_T34_76_Gold");
                        temp = temp - 1;
                        PlayerPrefs.SetInt("Russian_T34_76_Gold", temp);
                        if (temp > 0)
                        {
                            DialogMgr.Instance.ShowText("继续观看" + temp + "次解锁");
                            WelbeVel.UI.MenuManager.Instance.BuyTank.text = "观看" + temp + "次解锁";
                        }
                        else
                        {
                            Buy_Gold_T3476();
                        }
                    }
                    else
                    {
                        // This fallback writes a separate key, "Gold_T-34-76", rather than the
                        // Russian_T34_76_Gold counter read above.
                        PlayerPrefs.SetInt("Gold_T-34-76", 1);

                    }
                    break;
                case "64":
                    temp = PlayerPrefs.GetInt("German_PanzerIII_Gold");
                    temp = temp - 1;
                    PlayerPrefs.SetInt("German_PanzerIII_Gold", temp);
                    Debug.Log("temp = " + temp);
                    if (temp > 0)
                    {
                        DialogMgr.Instance.ShowText("继续观看" + temp + "次解锁");
                        WelbeVel.UI.MenuManager.Instance.BuyTank.text = "观看" + temp + "次解锁";
                    }
                    else
                    {
                        Buy_Bao3();
                    }
                    break;
                case "61":
                    temp = PlayerPrefs.GetInt("German_Panther2");
                    temp = temp - 1;
                    PlayerPrefs.SetInt("German_Panther2", temp);
                    if (temp > 0)
                    {
                        DialogMgr.Instance.ShowText("继续观看" + temp + "次解锁");
                        WelbeVel.UI.MenuManager.Instance.BuyTank.text = "观看" + temp + "次解锁";
                    }
                    else
                    {
                        Buy_Bao2();
                    }
                    break;
                case "65":
                    if (Buy_xieerman_a3 != null)
                    {
                        Buy_xieerman_a3();
                    }
                    else
                    {
                        PlayerPrefs.SetInt("USA_M4_ShermanA3", 1);

                    }
                    break;
                case "66":
                    if (Buy_KV1 != null)
                    {
                        Buy_KV1();
                    }
                    else
                    {
                        PlayerPrefs.SetInt("Russian_KV1", 1);
                    }
                    break;
                case "67":
                    if (Buy_heibao != null)
                    {
                        Buy_heibao();
                    }
                    else
                    {
                        PlayerPrefs.SetInt("German_Panther", 1);
                    }
                    break;
                case "106":
                    // Ends the interstitial freeze that Fifty started and clears startTime, so
                    // StartFifty counts toward the next check.
                    Time.timeScale = 1;
                    MaskMgr._Instance.Hide();
                    startTime = false;
                    Debug.Log("再次调用50s广告");
                    break;
                case "113":
                    // Runs the pending loading callback only while PlayerPrefsManager.isLoading is
                    // set. It always clears startTime, which starts the interstitial countdown.
                    if (PlayerPrefsManager.isLoading)
                    {
                        Debug.Log("loading");
                        Time.timeScale = 1;
                        LoadingSuccess();
                    }
                    SingleData<UnityCallSDK>.Instance.startTime = false;
                    break;
                case "115":
                    // The second assignment overwrites the first, so isOffOrOn ends up reflecting
                    // SoundOnOrOff alone.
                    isOffOrOn = PlayerPrefs.GetInt("MusicOnOrOff") == 0 ? false : true;
                    isOffOrOn = PlayerPrefs.GetInt("SoundOnOrOff") == 0 ? false : true;
                    break;
                case "150":
                    // Switches the banner spacing to the "act" value from the last positive Banner
                    // reply. A zero value leaves the current spacing as it is.
                    if (closedUpdateTime != 0)
                    {
                        updateInterval = closedUpdateTime;
                        Debug.Log("关闭60秒bannner");
                    }
                    break;
                case "151":
                    if (isBoardAds)
                    {
                        SingleData<UnityCallSDK>.Instance.InformationBoard();
                    }
                    break;
                case "152":
                    break;
                case "153":
                    if (PlayerPrefsManager.isPause)
                    {
                        PlayerPrefsManager.isPause = false;
                        Time.timeScale = 1;
                    }
                    isOffOrOn = PlayerPrefs.GetInt("MusicOnOrOff") == 0 ? false : true;
                    isOffOrOn = PlayerPrefs.GetInt("SoundOnOrOff") == 0 ? false : true;
                    break;
                case "801":
                    // On success the open ad runs before the grace countdown is set; case "802"
                    // sets the countdown first. The first-launch check means only one launch ever
                    // gets the 120-second grace. InitAndroidAction must have been stored by
                    // InitAndroid, or this throws.
                    isInitSucced = true;
                    KaiPing();
                    if (PlayerPrefs.GetInt("PlayerFirstGoGame") == 0)
                    {
                        jishi = 120f;
                        PlayerPrefs.SetInt("PlayerFirstGoGame", 1);
                    }
                    else
                    {
                        jishi = -1f;
                    }
                    InitAndroidAction();
                    break;
                case "802":
                    isInitSucced = false;
                    if (PlayerPrefs.GetInt("PlayerFirstGoGame") == 0)
                    {
                        jishi = 120f;
                        PlayerPrefs.SetInt("PlayerFirstGoGame", 1);
                    }
                    else
                    {
                        jishi = -1f;
                    }
                    KaiPing();
                    InitAndroidAction();
                    break;
                case "90":
                    // Runs the action stored by U3dCallSDKAction, with no null check.
                    _closeUI();
                    break;
                case "50":
                    // Adds to the account's hard currency and rewrites the header label found by
                    // its scene path. GameObject.Find returns null if that path is not active, and
                    // the next call would then throw.
                    Singleton<Account>.Instance.HardCurrency += 2;
                    DialogMgr.Instance.ShowText("金条 +2");
                    GameObject.Find("Header/GoldBG/Value").GetComponent<UnityEngine.UI.Text>().text = Singleton<Account>.Instance.HardCurrency.ToString();

                    isOffOrOn = PlayerPrefs.GetInt("MusicOnOrOff") == 0 ? false : true;
                    isOffOrOn = PlayerPrefs.GetInt("SoundOnOrOff") == 0 ? false : true;
                    break;
                case "51":
                    //金条+50
                    Debug.Log("Singleton<Account>.Instance.HardCurrency = " + Singleton<Account>.Instance.HardCurrency);
                    // Besides the +50, it saves "Once" = 1 and disables the scene's HardCurrency1
                    // button and its frame, so this reward is taken once.
                    Singleton<Account>.Instance.HardCurrency += 50;
                    DialogMgr.Instance.ShowText("金条 +50");
                    PlayerPrefs.SetInt("Once", 1);
                    GameObject.Find("Header/GoldBG/Value").GetComponent<UnityEngine.UI.Text>().text = Singleton<Account>.Instance.HardCurrency.ToString();
                    GameObject.Find("HardCurrency1").transform.GetChild(0).GetComponent<UIButton>().Interactable = false;
                    GameObject.Find("HardCurrency1/IAP_frame/BTN_frame").gameObject.SetActive(false);
                    break;
                case "52":
                    ClothAction();
                    break;
                case "53":
                    TryOutsAction();
                    break;
                case "54":
                    break;
                case "71":
                    if (RepairAction != null)
                    {
                        RepairAction();
                    }

                    break;
                case "72":
                    if (TorpedoAction != null)
                    {
                        TorpedoAction();
                    }

                    break;
                case "74":
                    if (DoubleRawardsAction != null)
                    {
                        DoubleRawardsAction();
                    }

                    break;
                case "75":
                    if (AirPenetratorAction != null)
                    {
                        AirPenetratorAction();
                    }

                    break;
                case "73":
                    if (UpgradeAction != null)
                    {
                        UpgradeAction();
                    }

                    break;
                case "5":
                    // Codes "5", "7", "8", "9" and "10" add fixed amounts (130, 275, 430, 600 and
                    // 1300) and refresh the header label; code "6" does nothing.
                    WelbeVel.Singleton<Account>.Instance.HardCurrency += 130;
                    GameObject.Find("Header/GoldBG/Value").GetComponent<UnityEngine.UI.Text>().text = Singleton<Account>.Instance.HardCurrency.ToString();
                    break;
                case "6":
                    break;
                case "7":
                    WelbeVel.Singleton<Account>.Instance.HardCurrency += 275;
                    GameObject.Find("Header/GoldBG/Value").GetComponent<UnityEngine.UI.Text>().text = Singleton<Account>.Instance.HardCurrency.ToString();
                    break;
                case "8":
                    WelbeVel.Singleton<Account>.Instance.HardCurrency += 430;
                    GameObject.Find("Header/GoldBG/Value").GetComponent<UnityEngine.UI.Text>().text = Singleton<Account>.Instance.HardCurrency.ToString();
                    break;
                case "9":
                    WelbeVel.Singleton<Account>.Instance.HardCurrency += 600;
                    GameObject.Find("Header/GoldBG/Value").GetComponent<UnityEngine.UI.Text>().text = Singleton<Account>.Instance.HardCurrency.ToString();
                    break;
                case "10":
                    WelbeVel.Singleton<Account>.Instance.HardCurrency += 1300;
                    GameObject.Find("Header/GoldBG/Value").GetComponent<UnityEngine.UI.Text>().text = Singleton<Account>.Instance.HardCurrency.ToString();
                    break;
                case "11":
                case "68":
                    // Each pair of codes either runs the pending spin action or, when none is set,
                    // adds 1, 3 or 5 to the saved spin count and updates the wheel label. Only
                    // this +1 path also re-enables the spin button.
                    if (AddSpinOne != null)
                    {
                        AddSpinOne();
                    }
                    else
                    {
                        temp1 = ZPlayerPrefs.GetInt("SpinTheWheel_IAPSpins") + 1;
                        ZPlayerPrefs.SetInt("SpinTheWheel_IAPSpins", temp1);
                        GameObject.Find("DailySpinDouble/Wheel/DailySpinsSign/SpinsLeft").GetComponent<UnityEngine.UI.Text>().text = temp1.ToString();
                        GameObject.Find("DailySpinDouble/Wheel/SpinButtonActive").GetComponent<UIButton>().Interactable = true;
                    }
                    break;
                case "12":
                case "69":
                    if (AddSpinThree != null)
                    {
                        AddSpinThree();
                    }
                    else
                    {
                        temp1 = ZPlayerPrefs.GetInt("SpinTheWheel_IAPSpins") + 3;
                        ZPlayerPrefs.SetInt("SpinTheWheel_IAPSpins", temp1);
                        GameObject.Find("DailySpinDouble/Wheel/DailySpinsSign/SpinsLeft").GetComponent<UnityEngine.UI.Text>().text = temp1.ToString();
                    }
                    break;
                case "13":
                case "70":
                    if (AddSpinFive != null)
                    {
                        AddSpinFive();
                    }
                    else
                    {
                        temp1 = ZPlayerPrefs.GetInt("SpinTheWheel_IAPSpins") + 5;
                        ZPlayerPrefs.SetInt("SpinTheWheel_IAPSpins", temp1);
                        GameObject.Find("DailySpinDouble/Wheel/DailySpinsSign/SpinsLeft").GetComponent<UnityEngine.UI.Text>().text = temp1.ToString();
                    }
                    break;
                case "118":
                    // Codes "118", "108", "131" and "114" only hide the mask; they leave timeScale
                    // as it is.
                    MaskMgr._Instance.Hide();
                    break;
                case "108":
                    MaskMgr._Instance.Hide();
                    break;
                case "131":
                    MaskMgr._Instance.Hide();
                    break;
                case "114":
                    MaskMgr._Instance.Hide();
                    break;
            }
        }
    }
    #endregion
    public bool isFirstBanner = true;
    /// <summary>
    /// Runs each frame. It counts down the timers, then starts the banner and interstitial checks
    /// once the grace countdown is over, and finally maps a few keys to fixed reply strings.
    /// </summary>
    void Update()
    {
        if (timer > 0)
        {
            timer -= Time.unscaledDeltaTime;
            if (timer <= 0)
            {
                timeDone = true;
            }
        }
        if (jishi > 0)
        {
            jishi -= Time.deltaTime;
        }
        // The banner timer runs only while index is 0 on the shared instance; it starts at -1, so
        // some other code must set it to 0.
        if (SingleData<UnityCallSDK>.Instance.index == 0)
        {
            if (jishi <= 0)
            {
                TimeManager();
            }
        }

        if (!SingleData<UnityCallSDK>.Instance.startTime)
        {
            if (jishi <= 0)
            {
                StartFifty();
            }
        }
        // Key presses feed fixed messages into SDKCallU3D, so the "802", "11", "5", "13" and "113"
        // reply paths can be run without the plugin.
        if (Input.GetKeyDown(KeyCode.X))
        {
            SDKCallU3D("802|0");
        }
        if (Input.GetKeyDown(KeyCode.A))
        {
            SDKCallU3D("11|0");
        }
        if (Input.GetKeyDown(KeyCode.S))
        {
            SDKCallU3D("5|0");
        }
        if (Input.GetKeyDown(KeyCode.F))
        {
            SDKCallU3D("13|0");
        }
        if (Input.GetKeyDown(KeyCode.H))
        {
            SDKCallU3D("113|0");
        }
    }
}
