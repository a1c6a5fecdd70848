/*
 * Wires the three buttons found under "Content" in the view's transform so that their clicks are
 * forwarded to a presenter bound afterwards.
 */
using UnityEngine;
using UnityEngine.UI;
using Game.Common.UI;

namespace Game.Colosseum
{
    public class ColosseumView : UIView
    {
        private IColosseumPresenter presenter;

        public ColosseumView(RectTransform transform) : base(transform)
        {
            var btnClose = transform.Find("Content/BtnClose").GetComponent<Button>();
            // The null-conditional call makes clicks before BindPresenter do nothing instead of
            // throwing.
            btnClose.onClick.AddListener(() => presenter?.OnCloseClick());

            var btnCompetition = transform.Find("Content/BtnCompetition").GetComponent<Button>();
            btnCompetition.onClick.AddListener(() => presenter?.OnCompetitionClick());

            var btnFight = transform.Find("Content/BtnFight").GetComponent<Button>();
            btnFight.onClick.AddListener(() => presenter?.OnFightClick());
        }

        public void BindPresenter(IColosseumPresenter presenter)
        {
            this.presenter = presenter;
        }
    }
}
