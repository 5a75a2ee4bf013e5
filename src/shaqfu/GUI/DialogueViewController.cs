/*
 * Plays a dialogue one speech item at a time. StartDialogue marks the zone's dialogue as active
 * and shows the first item. ShowNext stops any voice-over and fills both sides with name, text and
 * portrait. It sets a minimum display time from config and an auto-advance time from the
 * voice-over, then moves to the next item; past the last item it raises ResumeEvent. InputUpdate
 * counts both timers down. Hide clears the active flag, stops the voice and shows the dialogue's
 * alert in the session HUD.
 */
using com.lordazo.DRAROLOR.CES.Model;
using com.lordazo.DRAROLOR.Core;
using com.lordazo.DRAROLOR.RIS;
using com.lordazo.DRAROLOR.RMS;
using com.lordazo.shaqfu.Model;
using com.lordazo.shaqfu.Managers;
using System;
using UnityEngine;
using UnityEngine.UI;
using com.lordazo.shaqfu.Core;
using com.lordazo.shaqfu.Unity;

namespace com.lordazo.shaqfu.GUI
{
    public class DialogueViewController : BaseViewController
    {
        public GameObject[] Sides;
        public RawImage[] Icon;
        public Text[] Name;
        public Text[] Text;

        /// <summary>
        /// Index of the next item to show; ShowNext increments it after filling the view.
        /// </summary>
        private int speechIndex;
        
        private DialogueData dialogueData;

        private float timeForSkip;
        private float timeForAutoSkip;

        /// <summary>
        /// Zero means no voice-over is playing.
        /// </summary>
        private uint voiceOverId = 0;

        public void StartDialogue(DialogueData dialogue)
        {
            speechIndex = 0;
            this.dialogueData = dialogue;
            ZoneManager.Instance.IsDialogueActive = true;

            ShowNext(true);
        }

        private void ShowNext(bool isFirst = false)
        {
            if (voiceOverId > 0)
            {
                AudioManager.Instance.StopSound(voiceOverId);
                voiceOverId = 0;
            }

            // Once every item has been shown, the next advance ends the dialogue through the
            // resume event.
            if (speechIndex >= dialogueData.items.Count)
            {
                OnResumeClick();
                return;
            }

            var speech = dialogueData.items[speechIndex];

            for (int i = 0; i < 2; i++)
            {
                Vector2 sizeDelta = Sides[i].GetComponent<RectTransform>().sizeDelta;
                // A non-negative Width is used, but raised to "dialogueTextWidthMin" if smaller; a
                // negative Width selects "dialogueTextWidth". With Width 300 and a minimum of 400,
                // the side becomes 400 + 664 = 1064 wide.
                float textSize = speech.Width >= 0 ? 
                    Mathf.Max(speech.Width, ShaqFuGame.Instance.GetConfigFloat("dialogueTextWidthMin")) : 
                    ShaqFuGame.Instance.GetConfigFloat("dialogueTextWidth");

                sizeDelta.x = textSize + 664;
                Sides[i].GetComponent<RectTransform>().sizeDelta = sizeDelta;
            }

            foreach (var textItem in Name)
            {
                textItem.text = Localization.Substitute(speech.Name, PLATFORM.AUTO);
            }

            foreach (var textItem in Text)
            {
                textItem.text = Localization.Substitute(speech.Text, PLATFORM.AUTO);
            }

            for (int i = 0; i < 2; i++)
            {
                var sideRectTransform = Sides[i].GetComponent<RectTransform>();
                var sides = speech.Side.Split(';');
                bool isLeftAnchored = sides[0] == "left";
                
                // `!=` binds before `^`, so a "left" side shows Sides[0] and hides Sides[1], and
                // any other first token does the opposite.
                Sides[i].SetActive(i % 2 != 0 ^ isLeftAnchored);
            }

            foreach (var icon in Icon)
            {
                // The portrait comes from GUI/Textures/Dialogues/ plus the item's Picture, and
                // each icon is sized to the texture's pixel size.
                icon.texture = ResourceManager.LoadUnityResource(@"GUI/Textures/Dialogues/" + speech.Picture, typeof(Texture)) as Texture;
                icon.GetComponent<RectTransform>().sizeDelta = new Vector2(icon.texture.width, icon.texture.height);
            }

            // The first item uses "dialogueTimeFirst" and later items use "dialogueTimeOther".
            timeForSkip = ShaqFuGame.Instance.GetConfigFloat(isFirst ? "dialogueTimeFirst" : "dialogueTimeOther");

            if (!string.IsNullOrEmpty(speech.VoiceOver))
            {
                // With a voice-over, the item advances by itself after PlaySound's return value
                // plus the skip delay; without one, the infinite time means only a key press
                // advances it.
                timeForAutoSkip = AudioManager.Instance.PlaySound(speech.VoiceOver, Game.Instance.CurrentGameMode.CameraManager.CurrentCamera.transform.position, out voiceOverId) + timeForSkip;
            }
            else
            {
                timeForAutoSkip = float.PositiveInfinity;
                voiceOverId = 0;
            }

            speechIndex++;
        }

        public override void InputUpdate()
        {
            // Key presses only advance once the minimum display time has run out; anyKeyDown also
            // covers Space.
            if (timeForSkip > 0) timeForSkip -= Time.deltaTime;
            else if (timeForSkip <= 0)
            {
                if (Input.GetKeyDown(KeyCode.Space) || Input.anyKeyDown)
                {
                    ShowNext();
                }
            }

            if (timeForAutoSkip > 0) timeForAutoSkip -= Time.deltaTime;
            else
            {
                ShowNext();
            }
            
            // Escape or B ends the whole dialogue, not just the current item.
            if (Input.GetKeyDown(KeyCode.Escape) || Input.GetButtonDown("B Button"))
            {
                OnResumeClick();
            }
        }

        public event EventHandler<EventArgs> ResumeEvent;

        public void OnResumeClick()
        {
            InvokeResumeEvent();
        }

        public override void Hide()
        {
            base.Hide();

            // The flag makes the cleanup run once per dialogue, even if Hide is called again.
            if (!ZoneManager.Instance.IsDialogueActive) return;
            ZoneManager.Instance.IsDialogueActive = false;

            if (voiceOverId > 0)
            {
                AudioManager.Instance.StopSound(voiceOverId);
                voiceOverId = 0;
            }
            if (!string.IsNullOrEmpty(dialogueData.alert))
            {
                var hud = ShaqFuGame.Instance.SessionHud;
                hud.ShowAlert(dialogueData.alert);
            }
        }

        protected virtual void InvokeResumeEvent()
        {
            // The handler is copied to a local, so the null check and the call use the same
            // delegate.
            EventHandler<EventArgs> handler = ResumeEvent;
            if (handler != null) handler(this, EventArgs.Empty);
        }
    }
}
