/*
 * Turns a click, or a press of Hotkey, on a UIButton into the MenuManager call chosen by Type:
 * open MenuId, close MenuId, close all menus or close the current one. Opening or closing certain
 * named menus also calls UnityCallSDK, sets its opened flag and writes PlayerPrefs keys around the
 * menu call. When ButtonActiveState is not None, Awake subscribes to MenuManager.OnMenuChanged and
 * syncs at once, each change updates the UIButton's state, and OnDestroy unsubscribes.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace WelbeVel.UI
{
    /// <summary>
    /// RequireComponent makes sure Awake finds a UIButton on the same object.
    /// </summary>
    [RequireComponent(typeof(UIButton))]
    public class MenuButton : MonoBehaviour, IPointerClickHandler
    {
        #region Public fields
        [MenuName]
        public string MenuId;
        public ButtonType Type;
        public bool CloseStartupMenu;
        public KeyCode Hotkey;
        public bool CloseParentMenu = true;
        public bool SaveMenuToHistory = true;
        public ButtonState ButtonActiveState;
        #endregion

        #region Properties

        public UIButton UIButton { get; protected set; }

        #endregion

        #region Lifecycle

        protected virtual void Awake()
        {

            UIButton = this.GetComponent<UIButton>();
            // Subscribes only if MenuManager.Instance already exists when this Awake runs. The
            // direct call that follows syncs the button with whichever menu is current before any
            // change event arrives.
            if (MenuManager.Instance != null && this.ButtonActiveState != ButtonState.None)
            {
                MenuManager.Instance.OnMenuChanged += OnMenuChanged;
                OnMenuChanged(MenuManager.Instance.currentMenu);
            }
        }
        #endregion

        #region Event methods
        public void OnPointerClick(PointerEventData eventData)
        {
            Debug.Log("MenuId = " + MenuId);
            if (MenuManager.Instance != null)
            {
                switch (Type)
                {
                    case ButtonType.OpenMenu:
                        // These MenuId checks run before OpenMenu; "AssistWeapons" is handled
                        // after it.
                        if (MenuId == "Pause")
                        {
                            Debug.Log("进入暂停插屏");
                            SingleData<UnityCallSDK>.Instance.Paush();
                        }
                        else if(MenuId=="DailySpin")
                        {
                            UnityCallSDK.U3dCallSDKGameProgress("DailySpin",null,null,null,null);
                            // GetInt returns 0 for a missing key, so the extra progress call is
                            // made only on the first open while "DailySpinFirst" is unset or 0.
                            if(PlayerPrefs.GetInt("DailySpinFirst")==0)
                            {
                                PlayerPrefs.SetInt("DailySpinFirst",1);
                                 UnityCallSDK.U3dCallSDKGameProgress("DailySpinPlayer",null,null,null,null);
                            }
                        }
                        else if(MenuId=="IAP")
                        {
                            SingleData<UnityCallSDK>.Instance.CloseBanner();
                            SingleData<UnityCallSDK>.Instance.opened = true;
                        }
                        MenuManager.Instance.OpenMenu(MenuId, CloseParentMenu, SaveMenuToHistory);
                        if (MenuId == "AssistWeapons")
                        {
                            Debug.Log("进入装备插屏");
                            SingleData<UnityCallSDK>.Instance.OpenMap();
                        }
                       
                        // For these four menus the opened flag is cleared after opening; for every
                        // other menu, "IAP" and "Pause" included, the banner is closed and opened
                        // is set to true.
                        if (MenuId == "FlagShop" || MenuId == "DailySpin" || MenuId == "GameModes" || MenuId == "Missions")
                        {
                            Debug.Log("MenuButton Open 开启Banner");
                           
                            SingleData<UnityCallSDK>.Instance.opened = false;
                        }
                        else
                        {
                            Debug.Log("MenuButton Open 关闭banner");
                            SingleData<UnityCallSDK>.Instance.CloseBanner();
                            SingleData<UnityCallSDK>.Instance.opened = true;
                        }
                       
                        break;
                    case ButtonType.CloseMenu:
                       
                        MenuManager.Instance.CloseMenu(MenuId);
                        if (MenuId == "IAP")
                        {
                            SingleData<UnityCallSDK>.Instance.opened = false;
                        }
                        // "TryOuts" is reset to 0 only when it was 1 and the closed menu is
                        // GameModes.
                        if (MenuId == "GameModes" && PlayerPrefs.GetInt("TryOuts") == 1)
                        {
							PlayerPrefs.SetInt("TryOuts", 0);
						}
						if (MenuId == "FlagShop" || MenuId == "DailySpin" || MenuId == "GameModes"||MenuId=="Missions")
                        {
                            Debug.Log("关闭 close Banner");
                            SingleData<UnityCallSDK>.Instance.CloseBanner();
                            SingleData<UnityCallSDK>.Instance.opened = true;
                        }

                        // GameObject.Find searches by hierarchy path and returns only active
                        // objects, so this hides the overlay only if it is currently shown.
                        if (GameObject.Find("MainMenu/OwnedInfo_OverlayMainMenu (1)"))
                        {
                            GameObject.Find("MainMenu/OwnedInfo_OverlayMainMenu (1)").SetActive(false);
                        }
                        break;
                    case ButtonType.CloseAllMenus:
                        MenuManager.Instance.CloseAllMenus(CloseStartupMenu);
                        break;
                    case ButtonType.CloseCurrentMenu:
                        MenuManager.Instance.CloseCurrentMenu(CloseStartupMenu);
                        break;
                    default:
                        break;
                }
            }
        }

        #endregion 

        /// <summary>
        /// For CloseCurrentMenu the button is off when the history holds only the startup menu and
        /// CloseStartupMenu is false, and on otherwise whenever a menu is open; for example
        /// HistoryCount 1 with the startup menu current gives false. For other types the button is
        /// on only while the current menu's Id equals MenuId, and off when no menu is open.
        /// </summary>
        protected virtual void OnMenuChanged(MenuInfo menuInfo)
        {
            if (this.Type == ButtonType.CloseCurrentMenu)
            {
                if (MenuManager.Instance.HistoryCount == 1 && menuInfo.Id == MenuManager.Instance.StartupMenu && CloseStartupMenu == false)
                {
                    this.UIButton.SetButtonState(ButtonActiveState, false);
                }
                else
                {
                    this.UIButton.SetButtonState(ButtonActiveState, menuInfo != null);
                }
            }
            else if (menuInfo != null)
            {
                this.UIButton.SetButtonState(ButtonActiveState, menuInfo.Id == MenuId);
            }
            else
            {
                this.UIButton.SetButtonState(this.ButtonActiveState, false);
            }
        }

        private void OnDestroy()
        {
            if (MenuManager.Instance != null)
            {
                MenuManager.Instance.OnMenuChanged -= OnMenuChanged;
            }
        }

        protected virtual void Update()
        {
            if (Input.GetKeyDown(Hotkey))
            {
                // Passes null event data, which OnPointerClick never reads, so the hotkey acts
                // exactly like a click.
                this.OnPointerClick(null);
            }
        }
        /// <summary>
        /// Values start at 0, so a field left unset means OpenMenu.
        /// </summary>
        public enum ButtonType
        {
            OpenMenu = 0,
            CloseMenu,
            CloseAllMenus,
            CloseCurrentMenu,
        }

    }
}
