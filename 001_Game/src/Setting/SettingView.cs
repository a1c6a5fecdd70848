/*
 * Binds the settings prefab: volume sliders for music and sound effects, close, quit and share
 * buttons, and auto-ore and auto-dice toggles. Slider moves and button clicks are forwarded to
 * public delegates that the owning module sets. The two toggles write straight to PlayerInfo, and
 * a change to auto-dice also posts a "change.autodice" event. SetIsInGame chooses which controls
 * are visible, and the Set methods push stored values into the widgets.
 */
using System;
using UnityEngine;
using Framework.Core;
using Framework.Core.MonoBehaviourAdapter;
using Game.Common;
using Game.Common.FarmData;
using Game.Common.UI;
using UnityEngine.UI;

namespace Game.Setting
{
    public class SettingView : UIView
    {

        public Action OnCloseClick;
        public Action OnQuitClick;
        public Action OnShareClick;

        public Action<float> onSfxValueChange;
        public Action<float> onBgmValueChange;

        private Slider _sliderBgm;
        private Slider _sliderSfx;
        private Toggle _toggleAutoOre;
        private Toggle _toggleAutoDice;

        private Button _btnShare;
        private Button _btnQuit;

        public SettingView(RectTransform transform) : base(transform)
        {
            // Listeners are attached before any delegate is assigned. OnBgmSlide and OnSfxSlide
            // use null-conditional calls, so a slide that happens before the owner wires them does
            // nothing.
            _sliderBgm = transform.Find("Content/SliderBgm").GetComponent<Slider>();
            _sliderBgm.onValueChanged.AddListener(OnBgmSlide);

            _sliderSfx = transform.Find("Content/SliderSfx").GetComponent<Slider>();
            _sliderSfx.onValueChanged.AddListener(OnSfxSlide);

            Button btnClose = transform.Find("Content/BtnClose").GetComponent<Button>();
            btnClose.onClick.AddListener(() =>
            {
                OnCloseClick?.Invoke();
            });

            _btnQuit = transform.Find("Content/BtnQuit").GetComponent<Button>();
            _btnQuit.onClick.AddListener(() =>
            {
                OnQuitClick?.Invoke();
            });

            _btnShare = transform.Find("Content/BtnShare").GetComponent<Button>();
            _btnShare.onClick.AddListener(() =>
            {
                OnShareClick?.Invoke();
            });

            // The toggles change PlayerInfo directly instead of going through a delegate. Their
            // state therefore persists even when no module handles them.
            _toggleAutoDice = transform.Find("Content/ToggleAutoDice").GetComponent<Toggle>();
            _toggleAutoOre = transform.Find("Content/ToggleAutoOre").GetComponent<Toggle>();
            _toggleAutoDice.onValueChanged.AddListener(OnAutoDiceClick);
            _toggleAutoOre.onValueChanged.AddListener(OnAutoOreClick);
        }

        /// <summary>
        /// This reads the toggle's isOn rather than the value argument; both hold the new state
        /// when Unity raises onValueChanged.
        /// </summary>
        private void OnAutoOreClick(bool value)
        {
            PlayerInfo playerInfo = PlayerInfo.Instance;
            playerInfo.AutoOre.Value = _toggleAutoOre.isOn;
        }

        private void OnAutoDiceClick(bool value)
        {
            PlayerInfo playerInfo = PlayerInfo.Instance;
            playerInfo.AutoDice.Value = _toggleAutoDice.isOn;

            // The event is posted after the flag is stored, so any listener that reads
            // PlayerInfo.AutoDice sees the new value.
            EventManager.Post("change.autodice");
        }

        public bool GetAutoOreValue()
        {
            return _toggleAutoOre.isOn;
        }

        public bool GetAutoDiceValue()
        {
            return _toggleAutoDice.isOn;
        }

        /// <summary>
        /// In game, share, quit and auto-dice are hidden, and auto-ore is shown only when isSingle
        /// is false. For example, (true, true) leaves none of the four visible. Out of game, share
        /// and quit are shown and both toggles are hidden.
        /// </summary>
        public void SetIsInGame(bool isInGame, bool isSingle)
        {
            if (isInGame)
            {
                _btnShare.gameObject.SetActive(false);
                _btnQuit.gameObject.SetActive(false);
                if (isSingle)
                {
                    _toggleAutoOre.gameObject.SetActive(false);
                }
                else
                {
                    _toggleAutoOre.gameObject.SetActive(true);
                }

                _toggleAutoDice.gameObject.SetActive(false);
            }
            else
            {
                _btnShare.gameObject.SetActive(true);
                _btnQuit.gameObject.SetActive(true);
                _toggleAutoOre.gameObject.SetActive(false);
                _toggleAutoDice.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Assigning isOn raises onValueChanged when the state actually changes, which writes the
        /// flag back to PlayerInfo. For auto-dice, the same path also posts the change event.
        /// </summary>
        public void SetAutoOre(bool value)
        {
            _toggleAutoOre.isOn = value;
        }

        public void SetAutoDice(bool value)
        {
            _toggleAutoDice.isOn = value;
        }


        private void OnSfxSlide(float value)
        {
            onSfxValueChange?.Invoke(value);
        }

        private void OnBgmSlide(float value)
        {
            onBgmValueChange?.Invoke(value);
        }

        /// <summary>
        /// Setting value raises onValueChanged if the value differs from the current one, which
        /// reaches onBgmValueChange and so the owning module.
        /// </summary>
        public void SetBgm(float value)
        {
            _sliderBgm.value = value;
        }

        public void SetSfx(float value)
        {
            _sliderSfx.value = value;
        }

    }
}
