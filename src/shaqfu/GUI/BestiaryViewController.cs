/*
 * Drives a three-tab bestiary screen (enemies, movies, special) whose entries come from
 * ShaqFuGame.Instance.BestiaryDatas. OpenTab rebuilds the list by cloning the first section and
 * the first button of a section as templates until there are enough, hides any surplus, and
 * decides for each entry whether it is opened. Each button's select handler records itself in
 * _bestiaryButton, fills the shared Name text and picture, and rebinds the Play and Info buttons
 * to that entry. InputUpdate maps keyboard, mouse wheel and gamepad input to going back, playing,
 * cycling tabs and moving the selection.
 */
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine;
using System.Collections.Generic;
using com.lordazo.DRAROLOR.RMS;
using System.Collections;
using System;
using System.Linq;
using com.lordazo.shaqfu.GUI.Events;
using com.lordazo.shaqfu.Model;
using com.lordazo.shaqfu.Core;

namespace com.lordazo.shaqfu.GUI
{
    public class BestiaryViewController : BaseViewController
    {
        public List<BestiarySection> Sections;
        public ScrollRect ScrollRect;
        public Text Name;
        public RawImage[] Pictures;
        public Text Description;
        public Button PlayButton;
        public Button InfoButton;
        public ButtonPlus[] Tabs;


        /// <summary>
        /// Index 0 to 2 of the tab on screen; Show reopens it, and OnBack sets it to 0 so the
        /// screen next opens on enemies.
        /// </summary>
        int _currentTabIndex;

        /// <summary>
        /// Both events are raised only from the Info and Play click listeners bound when an entry
        /// is selected.
        /// </summary>
        public event EventHandler<BestiarySectionEventArg> BestiaryInfoEvent;
        public event EventHandler<StrEventArg> PlayMovieEvent;

        public override void Show()
        {
            base.Show();
            OpenTab(_currentTabIndex);
        }

        /// <summary>
        /// Entry whose select handler ran last; it stays null until one runs, and it is the
        /// starting point for mouse-wheel moves.
        /// </summary>
        BestiaryButton _bestiaryButton;
        public void ShowWithoutAnim()
        {
            // Taken before OpenTab, which selects the tab's first entry, so the earlier selection
            // can be restored afterwards.
            var lastSelected = null != _bestiaryButton ? _bestiaryButton.gameObject : null;
            gameObject.SetActive(true);
            // A single 100-second step pushes the Animator's state past the end of the opening
            // animation.
            GetComponent<Animator>().Update(100f); //to skip animation
            // Always opens the movies tab, whatever _currentTabIndex holds.
            OpenTab(1);

            if (null != lastSelected)
            {
                // Unity ignores a request to select the object that is already selected, so
                // clearing first makes the reselection take effect.
                EventSystem.current.SetSelectedGameObject(null);
                EventSystem.current.SetSelectedGameObject(lastSelected);
            }
        }

        /// <summary>
        /// Pins the list to the top over four end-of-frame waits, because the layout rebuilt after
        /// OpenTab can shift the content in later frames; velocity is zeroed so scroll inertia does
        /// not carry the list away.
        /// </summary>
        IEnumerator Reset()
        {
            for (int i = 0; i < 4; i++)
            {
                ScrollRect.verticalNormalizedPosition = 1f;
                yield return new WaitForEndOfFrame();
                ScrollRect.verticalNormalizedPosition = 1f;
                ScrollRect.velocity = Vector2.zero;
            }
        }

        public override void InputUpdate()
        {
            if (Input.GetKeyDown(KeyCode.Escape) || Input.GetButtonDown("B Button"))
            {
                OnBack();
            }
            // Submit starts playback only on the movies tab.
            if (Input.GetButtonDown("Submit"))
            {
                if(_currentTabIndex == 1)
                {
                    // Play is only triggered while the button is shown (an opened movie).
                    if (PlayButton.gameObject.activeSelf)
                    {
                        PlayButton.onClick.Invoke();
                    }
                }
               
            }
            // LB or Shift+Tab steps one tab back and wraps, so tab 0 goes to 2; the Shift check
            // keeps a single Tab press from taking both this branch and the next.
            if (Input.GetButtonDown("LB Button") || (Input.GetKeyDown(KeyCode.Tab) && (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))))
            {
                if (_currentTabIndex > 0)
                {
                    OpenTab(_currentTabIndex - 1);
                }
                else
                {
                    OpenTab(2);
                }
            }
            // RB or plain Tab steps forward and wraps, so tab 2 goes to 0.
            if (Input.GetButtonDown("RB Button") || (Input.GetKeyDown(KeyCode.Tab) && !Input.GetKey(KeyCode.LeftShift) && !Input.GetKey(KeyCode.RightShift)))
            {
                if (_currentTabIndex < 2)
                {
                    OpenTab(_currentTabIndex + 1);
                }
                else
                {
                    OpenTab(0);
                }
            }

            // Scrolling down gives a negative wheel Y and moves the selection down one entry.
            var scroll = Input.mouseScrollDelta.y;

            // With no wheel motion, or with nothing selected yet, there is nothing to move from.
            if (scroll == 0) return;
            if (null == _bestiaryButton) return;

            // A synthetic axis event lets the selected button's own OnMove pick its neighbour, the
            // same way d-pad navigation does.
            AxisEventData ax = new AxisEventData(EventSystem.current);

            if (scroll < 0)
                ax.moveDir = MoveDirection.Down;
            else
                ax.moveDir = MoveDirection.Up;

            _bestiaryButton.OnMove(ax);
        }

        /// <summary>
        /// The back event is raised from the callback passed to _Hide, so it fires only after
        /// hiding has run.
        /// </summary>
        public void OnBack()
		{
            _currentTabIndex = 0;

			OnClick (2);
			StartCoroutine (_Hide (
				() => {
					InvokeBackEvent();	
				}
			));
		}

        /// <summary>
        /// Expects tab 0, 1 or 2; Tabs needs at least three entries and Pictures one entry per tab.
        /// </summary>
        public void OpenTab(int tab)
        {
            _currentTabIndex = tab;
            //buttons
            for (int i = 0; i < 3; i++)
            {
                // The open tab's button is disabled on both its Button and its MultiSelectable, so
                // it cannot be chosen again.
                Tabs[i].interactable = i != tab;
                Tabs[i].GetComponent<MultiSelectable>().interactable = i != tab;
            }

            List<BestiaryData> itemData = null;

            switch(tab)
            {
                case 0:
                    itemData = ShaqFuGame.Instance.BestiaryDatas.Enemies;
                    InfoButton.gameObject.SetActive(true);
                    PlayButton.gameObject.SetActive(false);
                    break;
                case 1:
                    itemData = ShaqFuGame.Instance.BestiaryDatas.Movies;
                    InfoButton.gameObject.SetActive(false);
                    PlayButton.gameObject.SetActive(true);
                    break;
                case 2:
                    itemData = ShaqFuGame.Instance.BestiaryDatas.Special;
                    InfoButton.gameObject.SetActive(true);
                    PlayButton.gameObject.SetActive(false);
                    break;
            }

            // Each tab has its own picture slot, and the select handler writes into Pictures[tab].
            for (int i = 0; i < Pictures.Length; i++)
            {
                Pictures[i].gameObject.SetActive(i == tab);
            }

            // Sections only grows, with Sections[0] as the template, so it must hold at least one
            // section; with 2 sections and 5 groups, 3 clones are made, and extra sections from a
            // longer tab are hidden below.
            while (Sections.Count < itemData.Count)
            {
                var bestiarySection = Instantiate(Sections[0]);
                Sections.Add(bestiarySection);
                bestiarySection.transform.SetParent(Sections[0].transform.parent);
                bestiarySection.transform.localScale = Vector3.one;
                bestiarySection.transform.SetSiblingIndex(Sections.Count);
            }
            for (int i = 0; i < Sections.Count; i++)
            {
                var bestiarySection = Sections[i];
                bestiarySection.gameObject.SetActive(i < itemData.Count);
                if (i >= itemData.Count) continue;

                var data = itemData[i];
                bestiarySection.Name.text = Localization.Substitute(data.name);
                // Buttons grow the same way, from Items[0]; sibling index Count - 1 keeps the
                // on-screen order matching the Items index.
                while (bestiarySection.Items.Count < data.Sections.Count)
                {
                    var bestiaryButton = Instantiate(bestiarySection.Items[0]);
                    bestiarySection.Items.Add(bestiaryButton);
                    bestiaryButton.transform.SetParent(bestiarySection.Items[0].transform.parent);
                    bestiaryButton.transform.localScale = Vector3.one;
                    bestiaryButton.transform.SetSiblingIndex(bestiarySection.Items.Count - 1);
                }

                for (int j = 0; j < bestiarySection.Items.Count; j++)
                {
                    var bestiaryButton = bestiarySection.Items[j];
                    bestiaryButton.showThinOutline = tab != 1;
                    // Every reused button is hidden first, and only those with data are shown
                    // again.
                    bestiaryButton.gameObject.SetActive(false);
                    if (j >= data.Sections.Count) continue;
                    bestiaryButton.gameObject.SetActive(true);

                    var bestiaryCharacter = data.Sections[j];
                    // Enemies are open when they have no unlock name or the profile has unlocked
                    // them, movies are open once the movie keyed by Description has been played,
                    // and special entries are always open.
                    switch(tab)
                    {
                        case 0:
                            bestiaryButton.opened = string.IsNullOrEmpty(bestiaryCharacter.UnlockName) || ShaqFuGame.Instance.Profile.WasCharacterUnlocked(bestiaryCharacter.UnlockName);
                            break;
                        case 1:
                            bestiaryButton.opened = ShaqFuGame.Instance.Profile.WasMoviePlayed(bestiaryCharacter.Description);
                            break;
                        default:
                            bestiaryButton.opened = true;
                            break;
                    }

                    bestiaryButton.Icon.texture = ResourceManager.LoadUnityResource("GUI/Textures/" + bestiaryCharacter.Icon, typeof(Texture)) as Texture;
                    bestiaryButton.Icon.SetNativeSize();
                    // Buttons are reused across OpenTab calls, so old handlers are removed;
                    // otherwise a button would also run handlers from earlier tabs.
                    bestiaryButton.onSelect.RemoveAllListeners();
                    bestiaryButton.onSelect.AddListener(new UnityEngine.Events.UnityAction(() =>
                    {
                        _bestiaryButton = bestiaryButton;
                        // Locked entries show a placeholder name and the lock texture in place of
                        // the entry's own picture.
                        Name.text = _bestiaryButton.opened ? Localization.Substitute(bestiaryCharacter.Name) : Localization.Substitute("{LOCKED_UNIT_NAME}");
                        Name.gameObject.SetActive(true);
                        Pictures[tab].texture = ResourceManager.LoadUnityResource("GUI/Textures/" + (_bestiaryButton.opened ? bestiaryCharacter.Picture : @"Bestiary\lock"), typeof(Texture)) as Texture;
                        Pictures[tab].SetNativeSize();
                        // Submit in InputUpdate relies on this visibility, so locked movies cannot
                        // be played.
                        PlayButton.gameObject.SetActive(_bestiaryButton.opened && tab == 1);

                        // Play and Info are rebound on every selection so they act on the entry
                        // selected last; a locked entry leaves Info with no listener, so a click
                        // does nothing.
                        PlayButton.onClick.RemoveAllListeners();
                        PlayButton.onClick.AddListener(new UnityEngine.Events.UnityAction(() => {
                            if (PlayMovieEvent != null) PlayMovieEvent(this, new StrEventArg(bestiaryCharacter.Description));
                        }));

                        InfoButton.onClick.RemoveAllListeners();
                        if (_bestiaryButton.opened)
                            InfoButton.onClick.AddListener(new UnityEngine.Events.UnityAction(() => {
                                if (BestiaryInfoEvent != null) BestiaryInfoEvent(this, new BestiarySectionEventArg(bestiaryCharacter));
                            }));

                        Vector3[] viewportCorners = new Vector3[4]; //left bottom, left top, right top, right bottom

                        RectTransform itemRec = bestiaryButton.GetComponent<RectTransform>();
                        itemRec.GetWorldCorners(viewportCorners);

                        var bmin = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
                        var bmax = new Vector3(float.MinValue, float.MinValue, float.MinValue);
                        var localToScreenMatrix = ScrollRect.viewport.worldToLocalMatrix;
                  

                        itemRec.GetWorldCorners(viewportCorners);
                        for (int ci = 0; ci < 4; ci++)
                        {
                            var local = localToScreenMatrix.MultiplyPoint3x4(viewportCorners[ci]);
                            bmin = Vector3.Min(local, bmin);
                            bmax = Vector3.Max(local, bmax);
                        }

                        var bounds = new Bounds(bmin, Vector3.zero);
                        bounds.Encapsulate(bmax);
                    }));
                    bestiaryButton.interactable = true;

                    // i + j is 0 only for the first button of the first section, so the tab opens
                    // with its first entry selected.
                    if (i + j == 0)
                    {
                        EventSystem.current.SetSelectedGameObject(null);
                        EventSystem.current.SetSelectedGameObject(bestiaryButton.gameObject);
                    }
                    
                }
            }

            // Runs after every rebuild, so switching tabs always starts at the top of the list.
            StartCoroutine(Reset());
        }
    }
}
