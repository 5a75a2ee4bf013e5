/*
 * Drives the in-game HUD. Showing and hiding switch every canvas in HudCanvases on or off instead
 * of deactivating the GameObject, and IsVisible reads the first canvas. Context action and power
 * prompts come from pooled ContextActionContainer lists that grow by cloning the first action
 * container. Losing application focus while the HUD is visible asks the session HUD to pause.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using com.lordazo.shaqfu.Core;
using UnityEngine.UI;

namespace com.lordazo.shaqfu.GUI
{
	public class SessionViewController : BaseViewController
    {
        /// <summary>
        /// Serializable key and GameObject pair, so the alerts array can be edited in the
        /// Inspector.
        /// </summary>
        [Serializable]
        public class AlertItem
        {
            public string Key;
            public GameObject Value;
        }

		public Canvas[] HudCanvases;

        public Animator HudAnimator;

        public Image HealthBar;

        public Image HealthBarMid;

        public Image DieselEnergyBar;

        public Image ShaqtusBar;

        public EnergyBar EnergyBar;

        public Image EnemyHealthBar;

        public Image EnemyHealthBarMid;

        public Image BossHealthBar;

        public Image BossHealthBarMid;

        public Text BossName;

        public Text AlertText;

        public Text GamePoints;

        public Text[] HitAlert;

        public GameObject Arrow;

        public List<ContextActionContainer> contextActionContainers;
        public List<ContextActionContainer> contextPowerContainers;

        public GameObject contextActionFastAttack;

        public GameObject specialMoveGameObject;

        public AlertItem[] alerts;

        public Text[] hintTexts;

        public Text dialogueText;

        public DanceViewController[] danceViewControllers;

        public Text[] KillEventText;

        ContextActionContainer GetContextContainer(int entityIndex, List<ContextActionContainer> containers)
        {
            // Lookup order: an active container already bound to this entity, then any inactive
            // one, then a new clone.
            var container = containers.Where(contextActionContainer => contextActionContainer.EntityIndex == entityIndex && contextActionContainer.gameObject.activeSelf).FirstOrDefault();
            if (null == container)
            {
                container = containers.Where(contextActionContainer => !contextActionContainer.gameObject.activeSelf).FirstOrDefault();
            }

            if (null == container)
            {
                // New containers always clone contextActionContainers[0], even when filling the
                // power list. An empty action list throws here.
                container = Instantiate(contextActionContainers[0]);
                container.transform.SetParent(contextActionContainers[0].transform.parent);
                // SetParent keeps the world transform by default, which changes the local scale,
                // so the template's localScale is copied back afterwards.
                container.transform.localScale = contextActionContainers[0].transform.localScale;

                containers.Add(container);
            }

            // A reused or cloned container is returned as it is; this method neither activates it
            // nor sets its EntityIndex.
            return container;
        }

        public ContextActionContainer GetContextActionContainer(int entityIndex)
        {
            return GetContextContainer(entityIndex, this.contextActionContainers);
        }

        public ContextActionContainer GetContextPowerContainer(int entityIndex)
        {
            return GetContextContainer(entityIndex, this.contextPowerContainers);
        }

		public override void Hide()
		{
			// Only the canvases are turned off; base.Hide is not called, so the GameObject and its
			// updates stay active.
			foreach (var canvas in HudCanvases)
			{
				canvas.enabled = false;
			}
		}

        public override void Show()
        {
			// base.Show runs only when the object is inactive; otherwise only the cursor
			// visibility is reapplied from enableCursor.
			if (gameObject.activeSelf == false)
           {
               base.Show();
				}
				else
				{
					Cursor.visible = enableCursor;
				}
			foreach (var canvas in HudCanvases)
			{
				canvas.enabled = true;
			}
		}

		public bool IsVisible()
		{
			// An empty HudCanvases array counts as not visible.
			return HudCanvases.Length > 0 && HudCanvases[0].enabled;
		}

		public void OnApplicationFocus(bool focus)
		{
			// Unity calls this when the window gains or loses focus. Here HudCanvases[0] is read
			// without a length check, so an empty array throws.
			if(!focus && HudCanvases[0].enabled)
			{
                var sessionHudManager = ShaqFuGame.Instance.SessionHud;
                sessionHudManager.TryPause();
            }
		}
    }
}
