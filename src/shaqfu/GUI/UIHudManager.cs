/*
 * Keeps a list of view controllers for a game mode, subscribes to their game-mode-change events
 * while the manager is active, and passes per-frame input to one active controller. Activate runs
 * the base step, subscribes the default and subclass handlers, then lets subclasses show their
 * controllers. Deactivate unsubscribes in the same order and hides every registered controller.
 * Subscription walks the list at call time, so a controller added after Activate gets no handlers
 * until the next Activate.
 */
using com.lordazo.DRAROLOR.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace com.lordazo.shaqfu.GUI
{
    public class UIHudManager : GMHUDManager, IUpdateable
    {
        protected List<IViewController> viewControllers = new List<IViewController>();

        public BaseViewController activeViewController { get; set; }

        public UIHudManager(GameMode pGameMode) : base(pGameMode)
        {
        }
        
        protected void AddViewController(IViewController viewController)
        {
            // Duplicates are skipped so SubscribeDefaultEvents never attaches the same handler
            // twice to one controller.
            if (viewControllers.Contains(viewController))
                return;

            viewControllers.Add(viewController);
        }
        protected void SubscribeDefaultEvents()
        {
            foreach (var viewController in viewControllers)
            {
                viewController.GameModeChangeEvent += OnGameModeChangeEvent;
            }
        }
        protected void UnsubscribeDefaultEvents()
        {
            foreach (var viewController in viewControllers)
            {
                viewController.GameModeChangeEvent -= OnGameModeChangeEvent;
            }
        }

        /// <summary>
        /// Hook for subclasses to attach their own controller events; Activate calls it right after
        /// the default subscriptions.
        /// </summary>
        protected virtual void SubscribeEventHandlers()
        {
        }
        protected virtual void UnsubscribeEventHandlers()
        {
        }

        public override void Activate()
        {
            base.Activate();
            this.SubscribeDefaultEvents();
            this.SubscribeEventHandlers();

            // instantiate our custom Contollers.
            ShowCustomViewControllers();
        }

        public override void Deactivate()
        {
            base.Deactivate();
            UnsubscribeDefaultEvents();
            UnsubscribeEventHandlers();
            HideAllViewControllers();
        }

        /// <summary>
        /// Matches the exact runtime type only, so a subclass of T is not found; returns null when
        /// no such controller is registered.
        /// </summary>
        public T GetViewController<T>() where T : BaseViewController
        {
            foreach (var viewController in viewControllers)
            {
                if (viewController.GetType() == typeof(T))
                {
                    return viewController as T;
                }
            }

            return null;
        }
        
        protected virtual void ShowCustomViewControllers()
        {
            // to be overriden
        }

        public void HideAllViewControllers()
        {
            foreach (IViewController viewController in viewControllers)
            {
                viewController.Hide();
            }
        }

        public virtual void ShowNotificationPopup(string caption, string text, Action onOk)
        {
            // to be overriden
        }

        public virtual void ShowGamepadPopup()
        {
            // to be overriden
        }

        protected virtual void OnGameModeChangeEvent(object sender, GUI.Events.StrEventArg strEventArg)
        {
        }

        /// <summary>
        /// Only the controller held in activeViewController gets InputUpdate each frame; with none
        /// set, input is ignored.
        /// </summary>
        public virtual void Update()
        {
            if (null != this.activeViewController)
            {
                this.activeViewController.InputUpdate();
            }
        }
    }
}
