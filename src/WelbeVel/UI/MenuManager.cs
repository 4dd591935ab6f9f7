/*
 * Keeps a stack of open menus with the most recent first and sets Time.timeScale from the menu on
 * top, restoring a saved value when the stack empties. State changes go through SetMenuState,
 * which lets only one menu's effects play at a time and parks one later request until that menu
 * reports finishing. Menus can also be queued by scene name and opened when that scene loads, and
 * message boxes are routed to the menu registered for their MessageType. Several steps also toggle
 * named scene objects and call the SDK singleton.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using WelbeVel.Analytics;
using UnityEngine.SceneManagement;

namespace WelbeVel.UI
{
    public class MenuManager : MonoBehaviour
    {
        /// <summary>
        /// Position in this array is the index used by OpenMenu(int) and by message windows; Id
        /// lookups take the first match.
        /// </summary>
        public MenuInfo[] Menus;
        /// <summary>
        /// Holds a menu Id; it is opened in Start and kept open by CloseCurrentMenu when it is the
        /// only history entry.
        /// </summary>
        [MenuName]
        public string StartupMenu;
        /// <summary>
        /// Menu Id opened on focus changes; an empty value opens nothing.
        /// </summary>
        [MenuName]
        public string OutOfFocusMenu;
        /// <summary>
        /// When true, focus changes open OutOfFocusMenu even while the startup menu is on top.
        /// </summary>
        public bool IgnoreStartupMenu;

        /// <summary>
        /// Receives the new top menu, or null when none is left.
        /// </summary>
        public Action<MenuInfo> OnMenuChanged;

        /// <summary>
        /// Time scale to restore once no menu is open; captured in Start and whenever a menu opens
        /// onto an empty history.
        /// </summary>
        protected float _resetTimeScale;
        /// <summary>
        /// Menu whose state change was started last; only it may change state while its effects
        /// play.
        /// </summary>
        protected MenuInfo _currentEffectMenu;
        /// <summary>
        /// Single deferred request; a newer request made during an effect overwrites it.
        /// </summary>
        protected MenuInfo _pendingMenu;
        protected MenuState _pendingMenuState;
        /// <summary>
        /// Focus events that arrive before Start are ignored.
        /// </summary>
        protected bool _started;

        [NonSerialized]
        protected static MenuManager _instance;

        public UnityEngine.UI.Text startpakage1;
        public UnityEngine.UI.Text startpackage2;
        public UnityEngine.UI.Text startpakage3;

        public UnityEngine.UI.Text BuyTank;
        public UnityEngine.UI.Text BuyUpdateTank;
        public UnityEngine.UI.Text BuySpin1;
        public UnityEngine.UI.Text BuySpin2;
        public UnityEngine.UI.Text BuySpin3;


    
        public static MenuManager Instance
        {
            get
            {
                if (_instance == null)
                    _instance = FindObjectOfType<MenuManager>();

                return _instance;
            }
        }

        /// <summary>
        /// Invoked by name from Start, so renaming this method breaks the delayed call; the last
        /// two labels include counts read from PlayerPrefs.
        /// </summary>
        private void SetPrice()
        {
            startpakage1.text = "观看视频获得";
            startpackage2.text ="观看视频\n"+PlayerPrefs.GetInt("startpackage2")+"次获得";
            startpakage3.text = "观看视频\n" + PlayerPrefs.GetInt("startpackage3") + "次获得";
        }


        public MenuInfo currentMenu
        {
            get
            {
                if (_history == null) return null;
                if (_history.Count == 0) return null;
                return _history[0];
            }
        }

        public string CurrentMenuName
        {
            get
            {
                if (_history.Count == 0) return string.Empty;
                return _history[0].Name;
            }
        }

        public int HistoryCount
        {
            get { return _history.Count; }
        }

        /// <summary>
        /// Most recent menu first; AddMenusToHistory keeps each menu in it at most once.
        /// </summary>
        protected List<MenuInfo> _history = new List<MenuInfo>();
        protected Dictionary<MessageType, MessageWindowsInfo> messagesWindows = new Dictionary<MessageType, MessageWindowsInfo>();
        /// <summary>
        /// Static, so queued requests outlive this manager and survive scene changes until
        /// sceneLoaded consumes them or they are cleared.
        /// </summary>
        protected static List<MenuSceneLoadInfo> _menuSceneLoadInfo = new List<MenuSceneLoadInfo>();

        /// <summary>
        /// Registers message menus, hides every menu rect so only opened menus show, and listens
        /// for scene loads.
        /// </summary>
        protected virtual void Awake()
        {
            if (_instance == null)
                _instance = this;

            for (int i = 0; i < Menus.Length; i++)
            {
                var menu = Menus[i];

                var msgMenu = menu.MenuRect ? menu.MenuRect.GetComponent<MessageMenu>() : null;

                if (msgMenu != null && !messagesWindows.ContainsKey(msgMenu.MessageType))
                {
                    MessageWindowsInfo menuInfo = new MessageWindowsInfo();
                    menuInfo.index = i;
                    menuInfo.messageMenu = msgMenu;
                    messagesWindows.Add(msgMenu.MessageType, menuInfo);
                }

                if (menu.MenuRect != null)
                    menu.MenuRect.gameObject.SetActive(false);
            }

            SceneManager.sceneLoaded += sceneLoaded;
        }

        protected virtual void Start()
        {
            gameObject.GetComponent<MenuManager>().enabled=true;
            _started = true;
            _resetTimeScale = Time.timeScale;
            // PlayerPrefs.GetInt returns 0 for a missing key, so a fresh install seeds 2 and 3,
            // and any stored 0 is reset to them as well.
            if (PlayerPrefs.GetInt("startpackage2") == 0)
            {
                PlayerPrefs.SetInt("startpackage2", 2);
            }
            if (PlayerPrefs.GetInt("startpackage3") == 0)
            {
                PlayerPrefs.SetInt("startpackage3", 3);
            }
            Invoke("SetPrice", 2.0f);
            OpenMenu(StartupMenu);
        }

        protected virtual void sceneLoaded(Scene scene, LoadSceneMode loadSceneMode)
        {
            // FindAll returns a separate list, so removing matched entries from the static list
            // inside the loop does not disturb the loop.
            var ms=_menuSceneLoadInfo.FindAll(x=>x.SceneName==scene.name);

            foreach (var m in ms)
            {
                OpenMenu(m.MenuId, m.MenuSettings);
                _menuSceneLoadInfo.Remove(m);
            }
        }

        protected virtual void OnApplicationFocus(bool focusStatus)
        {
            if (_started)
            {
                // Runs on both gaining and losing focus; it skips only when the startup menu is on
                // top, StartupMenu is set and IgnoreStartupMenu is false. OutOfFocusMenu opens
                // with closeParent, which changes the state of the current top menu.
                if (currentMenu == null || IgnoreStartupMenu || StartupMenu == string.Empty || currentMenu.Id != StartupMenu)
                    OpenMenu(OutOfFocusMenu, true);
            }
        }

        public virtual MenuInfo GetMenuInfo(string id)
        {
            if (Menus == null) return null;
            return Array.Find(Menus, m => m.Id == id);
        }

        public virtual void CloseAllMenus(bool closeStartUpMenu = false)
        {
            // Restores the time scale first, then closes every menu with a rect and empties the
            // history. With closeStartUpMenu true, the menu whose Id matches StartupMenu is
            // skipped and left as it is.
            Time.timeScale = _resetTimeScale;

            if (Menus == null)
                return;

            foreach (var m in Menus)
            {
                if (!closeStartUpMenu || m.Id != StartupMenu)
                {
                    if (m.MenuRect != null)
                        SetMenuState(m, MenuState.Close);
                }
            }

            _history.Clear();
            MenuChanged(null);
        }

        public static void OpenMenuInScene(string id,string sceneName, MenuSettings menuSettings=null)
        {
            

            // When already in the target scene, the menu opens now and nothing below runs.
            if (SceneManager.GetActiveScene().name == sceneName)
            {
                Instance.OpenMenu(id, menuSettings);
                
                return;
            }
            MenuSceneLoadInfo mslInfo = new MenuSceneLoadInfo();
            mslInfo.MenuId = id;
            mslInfo.SceneName = sceneName;
            // Null settings are replaced here, so sceneLoaded always passes an object.
            mslInfo.MenuSettings = menuSettings != null ? menuSettings : new MenuSettings();

            _menuSceneLoadInfo.Add(mslInfo);

            // These object toggles and SDK calls run only for queued requests.
            if(id!= "MainMenu" && id!= "Upgrades")
            {
                if (GameObject.Find("InfoBTN"))
                    GameObject.Find("InfoBTN").gameObject.SetActive(false); ;
            }
            else
            {
                if (GameObject.Find("InfoBTN"))
                    GameObject.Find("InfoBTN").gameObject.SetActive(true);
                if (GameObject.Find("OwnedInfo_OverlayMainMenu (1)"))
                    GameObject.Find("OwnedInfo_OverlayMainMenu (1)").SetActive(false);
            }


            // For these four ids, opened is set to false; every other id calls CloseBanner and
            // sets opened to true.
            if(id == "FlagShop" || id == "DailySpin" || id == "GameModes" || id == "Missions") 
            {
                Debug.Log("开启Banner");
                SingleData<UnityCallSDK>.Instance.opened = false;
            }
            else
            {
                Debug.Log("关闭banner");
                SingleData<UnityCallSDK>.Instance.CloseBanner();
                SingleData<UnityCallSDK>.Instance.opened = true;
            }
        }

        public static void ClearAllOpenMenuInScenes()
        {
            _menuSceneLoadInfo.Clear();
        }

        public static void ClearOpenMenuInScenes(string id,string sceneName)
        {
            _menuSceneLoadInfo.RemoveAll(a => a.MenuId == id && a.SceneName == sceneName);
        }

        public static void ClearOpenMenuInScenes(string sceneName)
        {
            _menuSceneLoadInfo.RemoveAll(a =>a.SceneName == sceneName);
        }

        public virtual MenuInfo OpenMenu(string id,MenuSettings menuSettings)
        {
            

            // Null settings fall back to closeParent false and saveInHistory true; the InfoBTN
            // object is shown only for MainMenu and Upgrades.
            if (menuSettings == null)
                menuSettings = new MenuSettings();
            if (id != "MainMenu" && id != "Upgrades")
            {
                if (GameObject.Find("InfoBTN"))
                {
                    GameObject.Find("InfoBTN").gameObject.SetActive(false);
                }
            }
            else if (GameObject.Find("InfoBTN"))
            {
                GameObject.Find("InfoBTN").gameObject.SetActive(true);
            }

            return OpenMenu(id,menuSettings.closeParent,menuSettings.saveInHistory);
        }

        public virtual MenuInfo OpenMenu(string id, bool closeParent = false, bool saveInHistory = true)
        {
            if (id == string.Empty) return null;
            // An unknown id gives index -1, which the index overload rejects by returning null.
            var i = Array.FindIndex(Menus, m => m.Id == id);
            return OpenMenu(i,closeParent, saveInHistory);
        }

        public virtual MenuInfo OpenMenu(int index, bool closeParent = false, bool saveInHistory = true)
        {
            if (index < 0 || index >= Menus.Length) return null;
            // Re-opening the current top menu returns it without replaying any state.
            if (currentMenu == Menus[index]) return currentMenu;

            if (_history.Count == 0)
                _resetTimeScale = Time.timeScale;

            if (closeParent && _history.Count > 0)
            {
                // Index 14 sets the parent to Open again instead of Disable; the parent stays in
                // history either way, so closing the new menu brings it back.
                if(index ==14)
                {
                    SetMenuState(_history[0], MenuState.Open);
                }
                else
                {
                    SetMenuState(_history[0], MenuState.Disable);
                }

                Debug.Log("_history[0] = "+ _history[0].Id);

                if(_history[0].Id =="MainMenu")
                {
                    SingleData<UnityCallSDK>.Instance.CloseBanner();
                    SingleData<UnityCallSDK>.Instance.OpenMenuXFICon();
                    SingleData<UnityCallSDK>.Instance.opened = true;
                }
            }

            var menu = Menus[index];
            SetMenuState(menu, MenuState.Open);
            Time.timeScale = menu.TimeScale;
            // With saveInHistory false, the menu is shown and sets the time scale, but currentMenu
            // stays the same and CloseCurrentMenu will not reach it.
            if (saveInHistory)
                AddMenusToHistory(menu);

            // Index 8 hides the second child of the manager's Upgrades child and shows its own
            // InfoBTN; index 0 shows its InfoBTN if present, and any other index hides the first
            // InfoBTN found in the scene.
            if(index ==8)
            {
                transform.Find("Upgrades").GetChild(1).gameObject.SetActive(false);
            }


            if (index == 8)
            {
                menu.MenuRect.Find("InfoBTN").gameObject.SetActive(true);
            }
            else if(index == 0)
            {
                if (menu.MenuRect.Find("InfoBTN"))
                    menu.MenuRect.Find("InfoBTN").gameObject.SetActive(true);
            }
            else
            {
                if (GameObject.Find("InfoBTN")) 
                {
                    GameObject.Find("InfoBTN").gameObject.SetActive(false);
                }
            }

            MenuChanged(menu);
            return menu;
        }

        public virtual void CloseMenu(string id)
        {
            if (id == string.Empty) return;
            CloseMenu(Array.FindIndex(Menus, m => m.Id == id));
        }

        /// <summary>
        /// Closes the menu even if it is not on top, then reopens the top of history and applies
        /// its time scale: with history [B, A], closing A closes and removes it and sends B Open
        /// again.
        /// </summary>
        public virtual void CloseMenu(int index)
        {
            if (index < 0 || index >= Menus.Length)
                return;

            var menu = Menus[index];
            SetMenuState(menu, MenuState.Close);
            RemoveMenuFromHistory(menu);

            if (_history.Count > 0)
            {
                var nextMenu = _history[0];
                Time.timeScale = nextMenu.TimeScale;
                SetMenuState(nextMenu, MenuState.Open);
                MenuChanged(nextMenu);
            }
            else
            {
                Time.timeScale = _resetTimeScale;
                MenuChanged(null);
            }
        }

        public virtual void CloseCurrentMenu(bool closeStartUpMenu = false)
        {
            if (_history.Count == 0) return;

            var menu = _history[0];

            // Leaves the startup menu open when it is the only entry, unless closeStartUpMenu is
            // true.
            if (!closeStartUpMenu && _history.Count == 1 && menu != null && menu.Id == StartupMenu)
                return;

            SetMenuState(menu, MenuState.Close);
            RemoveMenuFromHistory(menu);

            if (_history.Count > 0)
            {
                var nextMenu = _history[0];
                Time.timeScale = nextMenu.TimeScale;
                SetMenuState(nextMenu, MenuState.Open);
                // MenuChanged is reported only when StartupMenu is set.
                if (_history.Count != 0 && StartupMenu != string.Empty)
                    MenuChanged(nextMenu);
            }

            // An emptied history reopens the startup menu unless closeStartUpMenu is true, in
            // which case the saved time scale is restored.
            if (_history.Count == 0)
            {
                if (!closeStartUpMenu)
                {
                    OpenMenu(StartupMenu);
                    GameObject.Find("MainMenu/OwnedInfo_OverlayMainMenu (1)").SetActive(false);
                }
                else
                {
                    Time.timeScale = _resetTimeScale;
                    MenuChanged(null);
                }
            }
        }

        public MessageMenu MessageBox(string message,MessageType messageType=MessageType.Default, Action onConformClick = null, Action onCancelClick = null)
        {
            return MessageBox(message, string.Empty, messageType, onConformClick,onCancelClick);
        }

        /// <summary>
        /// Returns null when no menu was registered for the type; otherwise it fills the message
        /// menu and opens it by index, saved in history without changing the parent.
        /// </summary>
        public virtual MessageMenu MessageBox(string message, string titel = "", MessageType messageType=MessageType.Default, Action onConformClick = null, Action onCancelClick = null)
        {
            if (!messagesWindows.ContainsKey(messageType)) return null;

            var menu = messagesWindows[messageType];

            menu.messageMenu.MenuIndex = menu.index;
            menu.messageMenu.Message = message;
            menu.messageMenu.Titel = titel;
            menu.messageMenu.Initialize(onConformClick, onCancelClick);
            OpenMenu(menu.index,false,true);
            return menu.messageMenu;
        }

        #region history

        /// <summary>
        /// Moves the menu to the front: adding A to [C, B, A] removes it at 2 and gives [A, C, B];
        /// a menu already at 0 stays put, and a new one is inserted.
        /// </summary>
        protected void AddMenusToHistory(MenuInfo menu)
        {
            var i = _history.IndexOf(menu);

            if (i != 0 && i != -1)
                _history.RemoveAt(i);

            if (i != 0)
                _history.Insert(0, menu);

        }

        protected void RemoveMenuFromHistory(MenuInfo menu)
        {
            if (_history.Count == 0) return;

            _history.Remove(menu);
        }

        #endregion

        /// <summary>
        /// The current effect menu changes state directly; any other menu waits in the pending slot
        /// while the current one has waiting effects, and otherwise becomes the current effect
        /// menu. Removing the handler before adding it keeps exactly one subscription.
        /// </summary>
        protected virtual void SetMenuState(MenuInfo menu, MenuState menuState)
        {
            if (menu == null) return;

            if (_currentEffectMenu == menu)
            {
                menu.SetMenuState(menuState);
            }
            else
            {
                if (IsMenuPlayingEffect())
                {
                    _pendingMenu = menu;
                    _pendingMenuState = menuState;
                }
                else
                {
                    _currentEffectMenu = menu;
                    menu.SetMenuState(menuState);
                    menu.OnEffectFinish -= MenuEffectFinish;
                    menu.OnEffectFinish += MenuEffectFinish;
                }
            }

        }

        protected bool IsMenuPlayingEffect()
        {
            if(_currentEffectMenu != null && _currentEffectMenu.IsPlayingEffect)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// When a menu other than the pending one finishes, the pending state is applied, the
        /// finished menu is unsubscribed and the pending menu becomes current.
        /// </summary>
        protected virtual void MenuEffectFinish(MenuInfo menu)
        {
            if(_pendingMenu != null && menu != _pendingMenu)
            {
                _pendingMenu.SetMenuState(_pendingMenuState);
                menu.OnEffectFinish -= MenuEffectFinish;
                _currentEffectMenu = _pendingMenu;
                _pendingMenu = null;

            }
        }

        /// <summary>
        /// Notifies listeners, then logs a screen view prefixed with "Menu name:" for non-null
        /// menus.
        /// </summary>
        protected virtual void MenuChanged(MenuInfo menu)
        {
            if (OnMenuChanged != null)
                OnMenuChanged.Invoke(menu);

            if (menu != null)
            {
                AnalyticsManager.CreateScreen("Menu name:" + menu.Name);
            }
        }

        /// <summary>
        /// Restores the saved time scale and unsubscribes from the static sceneLoaded event.
        /// </summary>
        protected virtual void OnDestroy()
        {
            Time.timeScale = _resetTimeScale;
            SceneManager.sceneLoaded -=sceneLoaded;
        }

        protected class MenuSceneLoadInfo
        {
            public string MenuId;
            public string SceneName;
            public MenuSettings MenuSettings;
        }

        protected class MessageWindowsInfo
        {
            public int index;
            public MessageMenu messageMenu;
        }
    }
}
