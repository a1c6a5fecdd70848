/*
 * Runs a popup panel for auto mode. The constructor finds the panel's buttons and toggles under
 * the given transform and forwards their events to the presenter; presenter calls are skipped
 * while it is null. ShowView and HideView scale the panel in or out over 0.3 seconds and run an
 * optional callback when the tween ends.
 */
using DG.Tweening;
using Framework.Core.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Game.IslandSingleGame
{
    /// <summary>
    /// 自动状态视图
    /// </summary>
    public class IslandSingleGameHangUpView
    {
        private Transform _transform;
        private Button _btnClose;
        private IHandUpViewPresent _handUpViewPresent;

        /// <summary>
        /// 整体 开始自动
        /// </summary>
        private Toggle _toggleAutoStop;
        /// <summary>
        /// 次数选择
        /// </summary>
        private UIToggleGroup _toggleGroup;



        /// <summary>
        /// The panel starts hidden. Every child path looked up here must exist, or GetComponent
        /// throws on a null Find result.
        /// </summary>
        public IslandSingleGameHangUpView(Transform transform, IHandUpViewPresent present)
        {
            _transform = transform;
            _handUpViewPresent = present;
            _transform.gameObject.SetActive(false);

            _btnClose = transform.Find("BtnClose").GetComponent<Button>();
            _btnClose.onClick.AddListener(() =>
            {
                HideView();
            });
            var btnCancel = transform.Find("BtnConfirm").GetComponent<Button>();
            btnCancel.onClick.AddListener(() =>
            {
                _handUpViewPresent?.OnConfirmAutoClick();
            });

            _toggleAutoStop = transform.Find("Content/ToggleStop").GetComponent<Toggle>();
            // Reset before the listener is attached, so this startup value is not reported to the
            // presenter.
            _toggleAutoStop.isOn = false;
            _toggleAutoStop.onValueChanged.AddListener((bool arg0) =>
            {
                _handUpViewPresent?.OnToggleStopValueChange(arg0);
            });
            _toggleGroup = transform.Find("Content/ToggleGroup").GetComponent<UIToggleGroup>();
            _toggleGroup.OnValueChange = (index) =>
            {
                _handUpViewPresent?.OnToggleGroupChange(index);
            };
        }

        /// <summary>
        /// 显示界面
        /// </summary>
        /// <param name="action"></param>
        public void ShowView(System.Action action = null)
        {
            var seq = DOTween.Sequence();
            _transform.gameObject.SetActive(true);
            // Starting from zero scale makes each show grow from nothing, even if an earlier hide
            // was cut short.
            _transform.localScale = Vector3.zero;
            seq.Append(_transform.DOScale(Vector3.one, 0.3f));
            seq.AppendCallback(() =>
            {
                action?.Invoke();
            });
        }

        /// <summary>
        /// 隐藏界面
        /// </summary>
        /// <param name="action"></param>
        public void HideView(System.Action action = null)
        {
            var seq = DOTween.Sequence();
            // Snaps to full size first, so the shrink always lasts the whole 0.3 seconds.
            _transform.localScale = Vector3.one;
            seq.Append(_transform.DOScale(Vector3.zero, 0.3f));
            seq.AppendCallback(() =>
            {
                action?.Invoke();
                // Restores full scale after the panel is deactivated, so the next ShowView resets
                // it to zero itself.
                _transform.localScale = Vector3.one;
                _transform.gameObject.SetActive(false);
            });
        }

        public void SetToggleGroup(int index)
        {
            _toggleGroup.SetToggleActive(index);
        }
        public void SetToggleAutoStop(bool isOn)
        {
            // When the value changes, the toggle's onValueChanged fires, so this also calls
            // OnToggleStopValueChange on the presenter.
            _toggleAutoStop.isOn = isOn;
        }
    }
}
