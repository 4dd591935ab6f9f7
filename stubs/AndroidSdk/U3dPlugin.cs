// Stand-in for the game's Android ad and billing SDK, Java class com.obritra.sdk.U3dPlugin (not rebuilt here).
//
// Ids (src/ADsID.cs, and the answers UnityCallSDK.SDKCallU3D handles):
// - purchases, paid products the game only buys on an availability answer of "0": 5 (VIP),
//   7-10 (gems), 68-70 (spin packs). They are recorded as pending and never answered; only a
//   host's CompletePurchase grants one (UnityCallSDK has no failure code to send instead).
// - rewarded ads, reported finished with "<id>|0": 25-30 (tank upgrades), 50-54 (free gems,
//   skin, try-outs, endless), 57-67 (starter packs and tanks unlocked by watching), 71-75
//   (repair, torpedo, upgrade, double rewards, air penetrator).
// - interstitials, reported closed with "<id>|0": 103 (splash), 105 (pause), 106 (timed),
//   113 (loading), 114 (win), 118 (assist weapons), 131 (fail), 132 (information board).
// - shown without a report: banners 104, 126, 128, 129 (112 closes them), icons 119 and 120;
//   service calls 100, 101, 111 (quit). 800 starts the SDK, answered with "801|0".
// Answers reach the game on a later frame, as from the SDK's own thread: UnityCallSDK sets some
// state only after the call returns (InitAndroid's callback, Loading's startTime).
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace com.obritra.sdk
{
    public static class U3dPlugin
    {
        static readonly HashSet<string> purchases = new HashSet<string> { "5", "7", "8", "9", "10", "68", "69", "70" };
        static readonly HashSet<string> reportedAds = new HashSet<string>
        {
            "25", "26", "27", "28", "29", "30", "50", "51", "52", "53", "54",
            "57", "58", "59", "60", "61", "62", "63", "64", "65", "66", "67",
            "71", "72", "73", "74", "75",
            "103", "105", "106", "113", "114", "118", "131", "132"
        };
        static readonly List<string> pending = new List<string>();
        static readonly List<(string method, string message)> answers = new List<(string, string)>();
        static U3dPluginRunner runner;

        // Host switch: false makes every ad unavailable.
        public static bool AdsAvailable = true;

        // For hosts: getGameProgress, getGameProgressZYSDK and U3dCallIOS calls, oldest first.
        public static readonly List<Call> Calls = new List<Call>();

        public sealed record Call(string Method, params string[] Args);

        static U3dPlugin()
        {
            EngineHost.Resetting += () =>
            {
                AdsAvailable = true;
                Calls.Clear();
                pending.Clear();
                answers.Clear();
            };
        }

        // Host-only: the store accepted the payment for a pending purchase of id; false if none is pending.
        public static bool CompletePurchase(string id)
        {
            if (!pending.Remove(id))
            {
                return false;
            }
            Send("SDKCallU3D", id + "|0");
            return true;
        }

        // The Java methods, by their Java names.

        public static void U3dCallIOS(string funcName, string strOne, string strTwo)
        {
            Calls.Add(new Call("U3dCallIOS", funcName, strOne, strTwo));
            if (purchases.Contains(funcName))
            {
                pending.Add(funcName);
            }
            else if (funcName == "800")
            {
                Answer("SDKCallU3D", "801|0");
            }
            else if (AdsAvailable && reportedAds.Contains(funcName))
            {
                Answer("SDKCallU3D", funcName + "|0");
            }
        }

        public static void getGameProgress(string funcName, string arg1, string arg2, string arg3, string arg4)
        {
            Calls.Add(new Call("getGameProgress", funcName, arg1, arg2, arg3, arg4));
        }

        public static void getGameProgressZYSDK(string key, string value)
        {
            Calls.Add(new Call("getGameProgressZYSDK", key, value));
        }

        // Availability, state first: "0" the store is open (purchases), "1" an ad is ready, "2" nothing to show.
        public static string U3dCallIOSBackString(string funcName, string strOne, string strTwo)
        {
            return purchases.Contains(funcName) ? "0" : AdState();
        }

        // State query, answered through ThreadGetState: seconds between timed ads (timeInterval)
        // and before a closed banner comes back (act).
        public static string getAndRe(string id, string strOne, string strTwo)
        {
            string state = AdState();
            var data = new Dictionary<string, string>
            {
                ["id"] = id,
                ["state"] = state,
                ["timeInterval"] = "50",
                ["totalClickTime"] = "0",
                ["act"] = "60"
            };
            Answer("ThreadGetState", JsonSerializer.Serialize(data));
            return state;
        }

        static string AdState()
        {
            return AdsAvailable ? "1" : "2";
        }

        static void Answer(string method, string message)
        {
            if (runner == null)
            {
                var go = new GameObject("[U3dPlugin]");
                Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<U3dPluginRunner>();
            }
            answers.Add((method, message));
        }

        internal static void Deliver()
        {
            var due = answers.ToArray();
            answers.Clear();
            foreach ((string method, string message) in due)
            {
                Send(method, message);
            }
        }

        // To the object holding the game's UnityCallSDK script (the stand-ins cannot name its type).
        static void Send(string method, string message)
        {
            foreach (MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour>())
            {
                if (b.GetType().Name == "UnityCallSDK")
                {
                    b.gameObject.SendMessage(method, message);
                    return;
                }
            }
            Debug.LogWarning("U3dPlugin: no UnityCallSDK object for " + method + " " + message);
        }
    }

    internal sealed class U3dPluginRunner : MonoBehaviour
    {
        void Update()
        {
            U3dPlugin.Deliver();
        }
    }
}
