/*
 * Shows the end-of-level results screen. BindData stores a battle stats component and fills every
 * label at once. Show hides the rows and starts a coroutine that reveals them one at a time,
 * counting each value up from zero under a looping sound. Any key during the reveal stops the
 * coroutine and the sound and jumps to the final figures by calling BindData again, so BindData
 * must run before Show. Afterwards gamepad A, B and X map to continue, exit and restart. Continue
 * does one of three things: it raises the unlock event, returns to the menu with credits, or
 * queues the next level in the menu mode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

using com.lordazo.DRAROLOR.Core;
using com.lordazo.DRAROLOR.RIS;
using com.lordazo.DRAROLOR.Utils.Extensions;
using com.lordazo.shaqfu.CES.Components;
using com.lordazo.shaqfu.Core;
using com.lordazo.shaqfu.Managers;
using com.lordazo.shaqfu.GUI.Events;

namespace com.lordazo.shaqfu.GUI
{
    public class WinViewController : BaseViewController
    {
        public event EventHandler<System.EventArgs> RestartEvent;
        public event EventHandler<System.EventArgs> UnlockEvent;

        public Text TimeLabel;
        public Text KilledValueLabel;
        public Text KilledScoreLabel;
        public Text ObjectValueLabel;
        public Text ObjectScoreLabel;
        public Text ComboValueLabel;
        public Text ComboScoreLabel;
        public Text SphereValueLabel;
        public Text SphereScoreLabel;
        public Text ScoreLabel;
        public Text LongStrikeValueLabel;
        public Text LongStrikeScoreLabel;
        public Text TotalDamageValueLabel;
        public Text TotalDamageScoreLabel;
        public Text TotalEnergyValueLabel;
        public Text TotalEnergyScoreLabel;
        public GameObject ButtonsContainer;
        public RawImage Back;

        /// <summary>
        /// Stats from BindData; read again by _Show and when the reveal is skipped.
        /// </summary>
        private BattleStatsComponent _stat;
        /// <summary>
        /// True while _Show runs; while set, a key press skips the reveal instead of acting as a
        /// button.
        /// </summary>
        private bool _showing = false;

        /// <summary>
        /// Handle of the looping count-up sound; zero means nothing is playing, so every place that
        /// stops it also resets it to zero.
        /// </summary>
        private uint _soundId = 0;

        public void BindData(BattleStatsComponent s)
        {
            _stat = s;

            // Whole minutes and zero-padded seconds, e.g. 125.7 seconds truncates to 125 and shows
            // "2:05".
            var time = string.Format("{0}:{1:00}", (int)s.TimeElapsed / 60, (int)s.TimeElapsed % 60);
            this.TimeLabel.text = time;
            
            var pnts = Localization.GetValue("LVL_CMPLT_POINTS");
            // The localized points word gets a leading space so each score reads as the number, a
            // space, then the word.
            pnts = " " + pnts;

            this.KilledValueLabel.text = s.TotalKillActors + "";
            this.KilledScoreLabel.text = s.GetKillActorsScore() + pnts;

            this.ObjectValueLabel.text = s.TotalDestruction + "";
            this.ObjectScoreLabel.text = s.GetDestructionScore() + pnts;

            this.ComboValueLabel.text = s.TotalComboPoints + "";
            this.ComboScoreLabel.text = s.GetTotalComboScore() + pnts;

            this.SphereValueLabel.text = s.TotalPickupLoot + "";
            this.SphereScoreLabel.text = s.GetTotalPickupLootScore() + pnts;

            this.LongStrikeValueLabel.text = s.LongKickStrike + "";
            this.LongStrikeScoreLabel.text = s.GetTotalLongStrikeScore() + pnts;

            // Damage and energy are floats, so they are rounded up to whole numbers, the same
            // final values _Show settles on.
            this.TotalDamageValueLabel.text = Mathf.Ceil(s.TotalDamage) + "";
            this.TotalDamageScoreLabel.text = s.GetTotalDamageScore() + pnts;

            this.TotalEnergyValueLabel.text = Mathf.Ceil(s.TotalEnergySpent) + "";
            this.TotalEnergyScoreLabel.text = s.GetTotalEnergyScore() + pnts;

            // The total is zero-padded to five digits, e.g. 1234 shows as "01234".
            this.ScoreLabel.text = " " + s.GetTotalScore().ToString("00000");
        }

        public override void Show()
        {
            base.Show();

            // Every row under "Points" is hidden so _Show can reveal them one by one; the total's
            // parent and the buttons start hidden too.
            var frame = transform.FindInChildrenRecursively("Points");
            foreach (Transform child in frame)
            {
                child.gameObject.SetActive(false);
            }
            ScoreLabel.transform.parent.gameObject.SetActive(false);

            ButtonsContainer.SetActive(false);

            StartCoroutine(_Show());
        }

        public override void InputUpdate()
        {
            // A key press during the reveal is handled only as a skip; because of the else branch,
            // the same press never also reaches the gamepad buttons.
            if (Input.anyKeyDown && _showing)
            {
                if (_soundId > 0)
                {
                    AudioManager.Instance.StopSound(_soundId);
                    _soundId = 0;
                }

                // Stopping _Show leaves rows hidden or part-counted, so every row is shown again
                // and BindData writes the final values.
                StopAllCoroutines();
                _showing = false;

                var frame = transform.FindInChildrenRecursively("Points");
                foreach (Transform child in frame)
                {
                    child.gameObject.SetActive(true);
                }

                ScoreLabel.transform.parent.gameObject.SetActive(true);

                this.BindData(_stat);

                ButtonsContainer.SetActive(true);
            }
            else if (InputManager.Instance.IsInputFromGamepad)
            {
                if (Input.GetButtonDown("A Button"))
                {
                    this.OnContinueClick();
                }

                if (Input.GetButtonDown("B Button"))
                {
                    this.OnExitClick();
                }

                if (Input.GetButtonDown("X Button"))
                {
                    this.OnRestartClick();
                }
            }
        }

        IEnumerator _Show()
        {
            _showing = true;
            // Short pause before the first row starts counting.
            yield return new WaitForSeconds(0.3f);

            var pnts = Localization.GetValue("LVL_CMPLT_POINTS");
          
            pnts = " " + pnts;

            // Each label row pairs with the stat row at the same index in stats below, so both
            // tables must keep the same order and hold the 7 rows the loop expects.
            var scores = new Text[,]
            {
                { this.KilledValueLabel, this.KilledScoreLabel },
                { this.ObjectValueLabel, this.ObjectScoreLabel },
                { this.ComboValueLabel, this.ComboScoreLabel },
				{ this.LongStrikeValueLabel, this.LongStrikeScoreLabel },
				{ this.SphereValueLabel, this.SphereScoreLabel },
				{ this.TotalDamageValueLabel, this.TotalDamageScoreLabel },
				{ this.TotalEnergyValueLabel, this.TotalEnergyScoreLabel }
            };

            var stats = new float[,]
            {
                {this._stat.TotalKillActors, this._stat.GetKillActorsScore()},
                {this._stat.TotalDestruction, this._stat.GetDestructionScore()},
                {this._stat.TotalComboPoints, this._stat.GetTotalComboScore()},
                {this._stat.LongKickStrike, this._stat.GetTotalLongStrikeScore()},
                {this._stat.TotalPickupLoot, this._stat.GetTotalPickupLootScore()},
                {Mathf.Ceil(this._stat.TotalDamage), this._stat.GetTotalDamageScore()},
                {Mathf.Ceil(this._stat.TotalEnergySpent), this._stat.GetTotalEnergyScore()}
            };

            ScoreLabel.transform.parent.gameObject.SetActive(true);

            int score = 0;

            for (int i = 0; i < 7; i++)
            {
                scores[i, 0].transform.parent.gameObject.SetActive(true);

                var timer = 1f;

                // Rows with a zero score skip the count-up and get their final values straight
                // away.
                if (stats[i, 1] > 0)
                {
                    // The loop sound starts only when it is not already playing.
                    if (_soundId == 0)
                    {
                        AudioManager.Instance.PlaySound("UIScoreLoop", Vector3.zero, out _soundId);
                    }

                    // timer falls from 1 toward 0 by deltaTime / 0.3 per frame, about 0.3 seconds
                    // in all, so 1 - timer runs from 0 to 1. For example, a 200-point row shows
                    // about 100 halfway through, and the total shows the earlier rows' sum plus
                    // that partial value.
                    while (timer > 0)
                    {
                        scores[i, 0].text = Mathf.Ceil(stats[i, 0] * (1 - timer)) + "";
                        scores[i, 1].text = Mathf.Ceil(stats[i, 1] * (1 - timer)) + pnts;
                        ScoreLabel.text = " " + (score + Mathf.Ceil(stats[i, 1] * (1 - timer))).ToString("00000");

                        yield return null;

                        timer -= Time.deltaTime / 0.3f;
                    }

                    // The loop sound stops after each counted row, so the next row with a score
                    // starts it again.
                    if (_soundId > 0)
                    {
                        AudioManager.Instance.StopSound(_soundId);
                        _soundId = 0;
                    }
                }

                // Final exact values are needed here because the loop exits after timer passes
                // zero without drawing again, so the last frame showed less than the full value.
                scores[i, 0].text = Mathf.Ceil(stats[i, 0]) + "";
                scores[i, 1].text = Mathf.Ceil(stats[i, 1]) + pnts;
                // The total adds the rounded-up row scores, so it always equals the sum of the row
                // scores shown.
                score += Mathf.CeilToInt(stats[i, 1]);
                ScoreLabel.text = " " + score.ToString("00000");

                yield return new WaitForSeconds(0.25f);
            }
            ButtonsContainer.SetActive(true);

            if (_soundId > 0)
            {
                AudioManager.Instance.StopSound(_soundId);
                _soundId = 0;
            }

            _showing = false;
        }
        
        public void OnContinueClick()
        {
            // The menu mode state is fetched so its fields can be set before it is activated.
            var menuGameMode = (MenuGameMode)Game.Instance.Modes.GetState(typeof(MenuGameMode).Name);

            var index = LevelManager.Instance.CurrentLevelIndex + 1;

            // Moving on to index 2 requires IsPurchased(2, 0); without it only the unlock event is
            // raised and nothing is activated.
            if (index == 2 && !ShaqFuGame.Instance.Profile.IsPurchased(2, 0))
            {
                if (UnlockEvent != null)
                    UnlockEvent(this, EventArgs.Empty);

                return;
            }

            // Past the last level, the menu is told to show credits instead of loading a level.
            if (index >= ShaqFuGame.Instance.LevelDatas.Count)
            {
                menuGameMode.ShowCredits = true;
                Game.Instance.ActivateGameMode(typeof(MenuGameMode).Name);
                return;
            }

            // Otherwise the menu mode receives the next level index and is then activated.
            menuGameMode.DirtyLevelInfo = new MenuLoadLevelInfo(index, 0);
            Game.Instance.ActivateGameMode(typeof(MenuGameMode).Name);
        }

        public void OnExitClick()
        {
            // Exit requests a switch to the menu mode by its type name, not by activating it
            // directly.
            this.InvokeGameModeChangeEvent(new StrEventArg(typeof(MenuGameMode).Name));
        }

        public void OnRestartClick()
        {
            this.InvokeRestartEvent();
        }

        protected virtual void InvokeRestartEvent()
        {
            // The handler is copied to a local first, so an unsubscribe between the null check and
            // the call cannot leave a null delegate to invoke.
            EventHandler<System.EventArgs> handler = RestartEvent;
            if (handler != null) handler(this, System.EventArgs.Empty);
        }
    }
}
