/*
 * The ranking window. The constructor wires the close button to the presenter. It also links the
 * toggle group to a switch layout, so choosing a tab shows the matching page and tells the
 * presenter. The presenter is supplied afterwards through SetPresenter.
 */
using Framework.Core.UI;
using Game.Common.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Game.RankModule
{
    public class RankView : UIView
    {
        private IRankPresenter _presenter;
        private UISwitchLayout _switchViews;
        private UIToggleGroup _toggleGroupViews;
        
        public RankView(RectTransform transform) : base(transform)
        {
            var btn = this.transform.Find("Content/BtnClose").GetComponent<Button>();
            btn.onClick.AddListener(() =>
            {
                // The presenter is assigned after construction, so a click that comes before
                // SetPresenter is ignored.
                if (_presenter != null)
                {
                    _presenter.OnCloseClick();
                }
            });
            _switchViews = this.transform.Find("Content/ViewRoot").GetComponent<UISwitchLayout>();
            _toggleGroupViews = this.transform.Find("Content/ToggleGroup").GetComponent<UIToggleGroup>();
            _toggleGroupViews.OnValueChange = OnToggleGroupViewsChange;
        }

        public void SetPresenter(IRankPresenter presenter)
        {
            _presenter = presenter;
        }

        public int GetToggleGroupIndex()
        {
            return _toggleGroupViews.GetActiveToggleIndex();
        }

        /// <summary>
        /// The toggle index is used directly as the page index, so tabs and pages must be in the
        /// same order. _presenter must be set before any toggle changes.
        /// </summary>
        private void OnToggleGroupViewsChange(int index)
        {
            _switchViews.activeIndex = index;

            _presenter.OnToggleGroupViewsChange(index);
        }
    }
}
