using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using Screen = UnityEngine.Screen;

using com.lordazo.DRAROLOR.Core;
using com.lordazo.DRAROLOR.RIS;
using com.lordazo.DRAROLOR.Utils;
using com.lordazo.shaqfu.Core;
using com.lordazo.shaqfu.GUI.Events;
using com.lordazo.shaqfu.Unity;

namespace com.lordazo.shaqfu.GUI
{
    public class SettingsViewController : BaseViewController
    {
        public event EventHandler<System.EventArgs> GamepadEvent;
        public event EventHandler<System.EventArgs> KeyboardEvent;
        public event EventHandler<IntEventArg> CreditsEvent;
        public event EventHandler<System.EventArgs> RestoreEvent;

        public Slider MusicSlider;
        public Slider SoundSlider;
        public Slider AmbientSlider;
        public Slider VoiceSlider;
        public Switcher QualitySwitcher;
        public Switcher SubtitlesSwitcher;
        public Switcher LanguageSwitcher;
        
        public GameObject RestoreButtonGameObject;
        public GameObject CreditsButtonGameObject;

        public LocalizedText AHint;

        public Text BuildVersion;

        private bool _dontPlayClick = false;
        private bool _apply = false;

        protected void UpdateResolutionUI()
        {
        }

        public override void Show()
        {
            RestoreButtonGameObject.SetActive(false);
            CreditsButtonGameObject.SetActive(Game.Instance.CurrentGameMode is MenuGameMode);
            _dontPlayClick = true;
            _apply = false;

            var bv = new CurrentBundleVersion();

            base.Show();
            
            MusicSlider.value = Game.Instance.CurrentGameSettings.GetParamValue<float>("musicVolume");
            SoundSlider.value = Game.Instance.CurrentGameSettings.GetParamValue<float>("soundVolume");
            
            UpdateResolutionUI();
            QualitySwitcher.SetManualValue(Game.Instance.CurrentGameSettings.GetParamValue<int>("qualityPresetCorrect"));

            var quality = new string[]
            {
                Localization.Substitute("{OPT_QUALITY_LOW}", PLATFORM.AUTO),
                Localization.Substitute("{OPT_QUALITY_MEDIUM}", PLATFORM.AUTO),
                Localization.Substitute("{OPT_QUALITY_HIGH}", PLATFORM.AUTO)
            };
            QualitySwitcher.SetValuesManual(quality);

            var value = new string[]
            {
                Localization.Substitute("{OPT_OFF}", PLATFORM.AUTO),
                Localization.Substitute("{OPT_ON}", PLATFORM.AUTO)
            };
            SubtitlesSwitcher.SetValuesManual(value, false);

            SubtitlesSwitcher.value = Game.Instance.CurrentGameSettings.GetParamValue<int>("subtitles");

            LanguageSwitcher.SetValuesManual(Localization.Languages, false);
            LanguageSwitcher.value = Array.IndexOf(Localization.Languages, Localization.CurrentLanguage);
            
            _dontPlayClick = false;

            OnClick(0);
        }

        protected override void OnChangeLanguage()
        {
            var quality = new string[]
            {
                Localization.Substitute("{OPT_QUALITY_LOW}", PLATFORM.AUTO),
                Localization.Substitute("{OPT_QUALITY_MEDIUM}", PLATFORM.AUTO),
                Localization.Substitute("{OPT_QUALITY_HIGH}", PLATFORM.AUTO)
            };
            QualitySwitcher.SetValuesManual(quality);

            var value = new string[]
            {
                Localization.Substitute("{OPT_OFF}", PLATFORM.AUTO),
                Localization.Substitute("{OPT_ON}", PLATFORM.AUTO)
            };
            SubtitlesSwitcher.values = value;
        }

        public string[] GetResolutions()
        {
            var result = new List<string>();
            var res = Screen.resolutions;

            foreach (var resolution in res)
            {
                var ar = (float) resolution.width/resolution.height;
                if (ar > 1.77f && ar < 1.78f)
                {
                    result.Add(String.Format("{0}x{1}", resolution.width, resolution.height));
                }
            }

            return result.ToArray();
        }

        public override void InputUpdate()
        {
            if (Input.GetKeyDown(KeyCode.Escape) || Input.GetButtonDown("B Button"))
            {
                OnBack();
            }

            if (InputManager.Instance.IsInputFromGamepad)
            {
                if (!Application.isConsolePlatform && Input.GetButtonDown("A Button") && _apply)
                {
                    OnChange();
                }
                if (!Application.isConsolePlatform && Input.GetButtonDown("X Button"))
                {
                    OnDefault();
                }
            }
        }

        private void OnMusicSettingsChange(object sender, SettingsEventArgs settingsParamArgs)
        {
            MusicSlider.value = float.Parse(settingsParamArgs.SettingsParam.value, CultureInfo.InvariantCulture);
        }

        private void OnSoundSettingsChange(object sender, SettingsEventArgs settingsParamArgs)
        {
            SoundSlider.value = float.Parse(settingsParamArgs.SettingsParam.value, CultureInfo.InvariantCulture);
        }
        private void OnVoiceSettingsChange(object sender, SettingsEventArgs settingsParamArgs)
        {
            VoiceSlider.value = float.Parse(settingsParamArgs.SettingsParam.value, CultureInfo.InvariantCulture);
        }
        private bool IsDragging(GameObject gameObject)
        {
            return false;
        }

        //Соотвествие движение слайдера и звука
        public void OnSetMusic(float value)
        {
            if (!_dontPlayClick && !IsDragging(MusicSlider.gameObject))
            {
                OnClick();
            }
            
            Game.Instance.CurrentGameSettings.OnParamChange("musicVolume", value.ToString(), false);
        }

        public void OnSetSound(float value)
        {
            if (!_dontPlayClick && !IsDragging(SoundSlider.gameObject))
            {
                OnClick();
            }

            Game.Instance.CurrentGameSettings.OnParamChange("soundVolume", value.ToString(), false);
        }

        public void OnSetVoice(float value)
        {
            if (!_dontPlayClick && !IsDragging(SoundSlider.gameObject))
            {
                OnClick();
            }
            Game.Instance.CurrentGameSettings.OnParamChange("voiceVolume", value.ToString(), false);
        }

        public void OnSetQuality(int value)
        {
            if (!_dontPlayClick)
            {
                OnClick();
            }
            Game.Instance.CurrentGameSettings.OnParamChange("qualityPresetCorrect", value.ToString(), false);
        }
#if !UNITY_WEBGL
        public void OnSetSubtitles(int value)
        {
            if (!_dontPlayClick)
            {
                OnClick();
            }
            Game.Instance.CurrentGameSettings.OnParamChange("subtitles", value.ToString(), false);
            Game.Instance.CurrentGameSettings.ApplyChanges();
        }
#endif
        public void OnSetLanguage(int value)
        {
            if (!_dontPlayClick)
            {
                OnClick();
            }
            Game.Instance.CurrentGameSettings.OnParamChange("language", Localization.Languages[value], false);
            Localization.SetLanguage(Localization.Languages[value]);
        }

        // Sets new values as current.
        public void OnChange()
        {
            OnClick(1);
            Game.Instance.CurrentGameSettings.ApplyChanges(true);
            StartCoroutine(_Hide(() =>
                {
                    InvokeBackEvent();
                }));
        }

        // Set default values in GUI and apply it.
        public void OnDefault()
        {
            OnClick();
            ((UIHudManager)Game.Instance.CurrentGameMode.HUDManager).GetViewController<ConfirmViewController>().Show(Localization.GetValue("APPLY_DEFAULT_CAPTION"), Localization.GetValue("APPLY_DEFAULT_TEXT"), (bool result) =>
                {
                    if (result)
                    {
                        Game.Instance.CurrentGameSettings.OnParamDefault("qualityPresetCorrect", false);
                        Game.Instance.CurrentGameSettings.OnParamDefault("textureLimitCorrect", false);
                        Game.Instance.CurrentGameSettings.OnParamDefault("vsync", false);
                        Game.Instance.CurrentGameSettings.OnParamDefault("vibration", false);
                        Game.Instance.CurrentGameSettings.OnParamDefault("subtitles", false);
                        
                        QualitySettings.SetQualityLevel(Game.Instance.CurrentGameSettings.GetParamValue<int>("qualityPresetCorrect"));
                        QualitySettings.masterTextureLimit = Game.Instance.CurrentGameSettings.GetParamValue<int>("textureLimitCorrect");
                        QualitySettings.vSyncCount = Game.Instance.CurrentGameSettings.GetParamValue<int>("vsync");

                        Show();
                        OnChange();
                    }
                });
        }

        // Canceles the editing and comes back.
        public void OnBack()
        {
            OnClick(2);
            StartCoroutine(_Hide(() =>
                {
                    Game.Instance.CurrentGameSettings.CancelChanges();
                    InvokeBackEvent();
                }));
        }

        public void OnGamepadControls()
        {
            OnClick(1);
            Game.Instance.CurrentGameSettings.CancelChanges();

            StartCoroutine(_Hide(InvokeGamepadEvent));
        }

        public void OnKeyboardControls()
        {
            OnClick(1);
            Game.Instance.CurrentGameSettings.CancelChanges();

            StartCoroutine(_Hide(InvokeKeyboardEvent));
        }

        public void OnChangeAHint(int value)
        {
            _apply = value == 0;
            AHint.Key = value == 1 ? "{MENU_SELECT}" : "{OPT_CHANGE_PC}";
            AHint.SetText();
        }

        public void OnCreditsClick()
        {
            InvokeCreditsEvent();
        }

        public void OnRestore()
        {
            InvokeRestoreEvent();
        }

        protected virtual void InvokeGamepadEvent()
        {
            EventHandler<System.EventArgs> handler = GamepadEvent;
            if (handler != null) handler(this, new System.EventArgs());
        }

        protected virtual void InvokeKeyboardEvent()
        {
            EventHandler<System.EventArgs> handler = KeyboardEvent;
            if (handler != null) handler(this, new System.EventArgs());
        }

        protected virtual void InvokeCreditsEvent()
        {
            EventHandler<IntEventArg> handler = CreditsEvent;
            if (handler != null) handler(this, new IntEventArg(0));
        }

        protected virtual void InvokeRestoreEvent()
        {
            EventHandler<System.EventArgs> handler = RestoreEvent;
            if (handler != null) handler(this, new System.EventArgs());
        }

        IEnumerator WaitForScreenChange(int width, int height, bool fullscreen)
        {
            Screen.SetResolution(width, height, fullscreen);

            if (Screen.fullScreen != fullscreen)
            {
                Screen.fullScreen = fullscreen;
                yield return new WaitForEndOfFrame();
            }

            yield return new WaitForEndOfFrame();

            UpdateResolutionUI();
        }
    }
}
