/*
 * Base for effects bound to a menu: Awake looks up the MenuInfo for MenuId and, when it is found,
 * registers itself with that menu through IniEffect; OnDestroy removes it again. Subclasses
 * implement open, close and disable, call EffectFinish to raise OnEffectFinish with themselves as
 * the argument, and can use SetActiveState to show or hide their object.
 */
using UnityEngine;
using System;

namespace WelbeVel.UI
{
    public abstract class MenuEffectBase : MonoBehaviour, IMenuEffect
    {
        #region Public fields
        [MenuName]
        public string MenuId;
        #endregion

        #region Protected fields
        protected Transform myTransform;
        #endregion

        #region Properties

        public MenuInfo Menu { get; private set; }

        #endregion

        public virtual bool WaitforEffectToFinish => false;

        public event Action<IMenuEffect> OnEffectFinish;

        #region Lifecycle

        protected virtual void Awake()
        {
            myTransform = transform;
            // MenuManager.Instance must exist before this Awake runs; with an unknown MenuId, Menu
            // stays null and the effect is never registered.
            this.Menu = MenuManager.Instance.GetMenuInfo(MenuId);

            if (this.Menu != null)
            {
                IniEffect();
            }
        }
        #endregion

        /// <summary>
        /// An override that skips the base call leaves the effect unregistered, while OnDestroy
        /// still calls RemoveEffect whenever Menu is set.
        /// </summary>
        protected virtual void IniEffect()
        {
            this.Menu.AddEffect(this);
        }
        protected virtual void OnDestroy()
        {
            if (this.Menu != null)
            {
                this.Menu.RemoveEffect(this);
            }
        }

        #region Abstract methods
        /// <summary>
        /// The method is called when opening a menu.
        /// </summary>
        public abstract void MenuOpen();

        /// <summary>
        /// The method is called when closing a menu.
        /// </summary>
        public abstract void MenuClose();

        /// <summary>
        /// The method is called when disabling a menu.
        /// </summary>
        public abstract void MenuDisable();

        #endregion

        protected virtual void EffectFinish()
        {
            if (OnEffectFinish != null)
            {
                OnEffectFinish(this);
            }
        }

        /// <summary>
        /// States other than Disable and Enable leave the object's active state unchanged.
        /// </summary>
        protected virtual void SetActiveState(ActiveState state)
        {
            switch (state)
            {
                case ActiveState.Disable:
                    this.gameObject.SetActive(false);
                    break;
                case ActiveState.Enable:
                    this.gameObject.SetActive(true);
                    break;

            }
        }
    }
}
