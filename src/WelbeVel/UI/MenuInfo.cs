/*
 * Holds one menu's rect, events and attached effects, and runs its state changes. SetMenuState
 * either switches the rect directly and reports at once when no effects exist, or starts every
 * effect and records which ones the menu must wait on. EffectFinish then clears the wait and
 * reports through OnEffectFinish, which the manager subscribes to so it can serialize transitions
 * across menus.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace WelbeVel.UI
{
    [Serializable]
    public class MenuInfo
    {
        public string Id;
        public string Name;
        /// <summary>
        /// A value of 0 or more becomes the rect's sibling index on open; negative values leave the
        /// order untouched.
        /// </summary>
        public int menuOrder;
        public RectTransform MenuRect;
        [Space]
        public UnityEvent MenuOpen;
        public UnityEvent MenuDisable;
        public UnityEvent MenuClosed;

        /// <summary>
        /// Raised with this menu once a state change completes.
        /// </summary>
        public Action<MenuInfo> OnEffectFinish;

        public MenuState MenuState { get; protected set; }

        public bool IsPlayingEffect { get; protected set; }

        /// <summary>
        /// Applied to Time.timeScale by the manager while this menu is on top.
        /// </summary>
        public float TimeScale = 1;

        protected List<EffectsInfo> effects=new List<EffectsInfo>();

        /// <summary>
        /// Effects already registered are ignored, so the finish handler is never subscribed twice.
        /// </summary>
        public void AddEffect(IMenuEffect effect)
        {
            if (effects.Find(e => e.Effect == effect) == null)
            {
                effect.OnEffectFinish += EffectFinish;
                var effectInfo = new EffectsInfo();
                effectInfo.Effect = effect;
                effects.Add(effectInfo);
            }  
        }

        public void RemoveEffect(IMenuEffect effect)
        {
            effect.OnEffectFinish -= EffectFinish;
            var index = effects.FindIndex(e=>e.Effect==effect);
            if(index!=-1)
                effects.RemoveAt(index);
        }

        public void SetMenuState(MenuState state)
        {
            // Without effects, only Open leaves the rect active; Close and Disable both deactivate
            // it, and completion is reported immediately.
            if (effects.Count == 0)
            {
                MenuRect.gameObject.SetActive(state == MenuState.Open);
                IsPlayingEffect = false;

                switch (state)
                {
                    case MenuState.Open:
                        MenuUtilitys.InterfaceFunctionCall<IMenuOpen>(MenuRect, "MenuOpen");
                        InvokeMenuState(MenuOpen);
                        if (menuOrder >= 0)
                        {
                            MenuRect.SetSiblingIndex(menuOrder);
                        }
                        break;
                    case MenuState.Close:
                        MenuUtilitys.InterfaceFunctionCall<IMenuClose>(MenuRect, "MenuClose");
                        InvokeMenuState(MenuClosed);
                        break;
                    case MenuState.Disable:
                        MenuUtilitys.InterfaceFunctionCall<IMenuDisable>(MenuRect, "MenuDisable");
                        InvokeMenuState(MenuDisable);
                        break;
                }
                EffectFinishCallback();
            }
            else
            {
                // With effects, the rect is forced active so they can animate; each effect's own
                // begin and finish states then govern visibility.
                MenuRect.gameObject.SetActive(true);

                bool haveWaitEffect = false;
                // Every effect plays; the menu's own handlers and events run once, with the first
                // effect.
                foreach (var effect in effects)
                {
                    if (effect != null)
                    {
                        switch (state)
                        {
                            case MenuState.Open:
                                {
                                    effect.Effect.MenuOpen();
                                    if (effect != effects[0]) break;
                                    MenuUtilitys.InterfaceFunctionCall<IMenuOpen>(MenuRect, "MenuOpen");
                                    InvokeMenuState(MenuOpen);
                                    if (menuOrder >= 0)
                                    {
                                        MenuRect.SetSiblingIndex(menuOrder);
                                    }
                                }
                                break;
                            case MenuState.Close:
                                effect.Effect.MenuClose();
                                if (effect != effects[0]) break;
                                MenuUtilitys.InterfaceFunctionCall<IMenuClose>(MenuRect, "MenuClose");
                                InvokeMenuState(MenuClosed);
                                break;
                            case MenuState.Disable:
                                effect.Effect.MenuDisable();
                                if (effect != effects[0]) break;
                                MenuUtilitys.InterfaceFunctionCall<IMenuDisable>(MenuRect, "MenuDisable");
                                InvokeMenuState(MenuDisable);
                                break;
                        }

                        // Read right after starting, since effects set their wait flag when play
                        // begins.
                        effect.WaitForEffectFinish = effect.Effect.WaitforEffectToFinish;

                        if (effect.WaitForEffectFinish)
                            haveWaitEffect = true;
                    }
                }
                // No completion is reported here; it arrives through EffectFinish when an effect
                // reports.
                IsPlayingEffect = effects.Count != 0 && haveWaitEffect;
            }

            // Set last, so handlers and events fired above still see the previous MenuState.
            MenuState = state;
        }

        /// <summary>
        /// Walks the entries in order, refreshing the reporting effect's flag when it reaches that
        /// entry, and returns at the first entry still waiting. Only a full pass clears
        /// IsPlayingEffect and raises OnEffectFinish, so effects that do not wait can each trigger
        /// it.
        /// </summary>
        protected void EffectFinish(IMenuEffect effect)
        {
            foreach (var ef in effects)
            {
                if (ef.Effect == effect)
                    ef.WaitForEffectFinish = effect.WaitforEffectToFinish;

                if (ef.WaitForEffectFinish) return;
            }
            IsPlayingEffect = false;
            EffectFinishCallback();
        }

        protected void InvokeMenuState(UnityEvent unityEvent)
        {
            unityEvent.Invoke();
        }

        protected void EffectFinishCallback()
        {
            if (OnEffectFinish != null)
                OnEffectFinish.Invoke(this);
        }

        /// <summary>
        /// Pairs an effect with the wait flag captured when it started or last reported.
        /// </summary>
        protected class EffectsInfo
        {
            public IMenuEffect Effect;
            public bool WaitForEffectFinish;
        }

    }
}
