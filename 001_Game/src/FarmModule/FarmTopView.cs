/*
 * Builds a top overlay whose two buttons report an investigate-cancel to the bound presenter, plus
 * a pool of nine steal labels made from one template node. The presenter is attached after
 * construction through BindPresenter, and clicks that come before that are skipped by the null
 * checks. The caller hides all labels with ResetStealItems, then shows each one it needs with
 * InitStealItem, which pins the label over a world point and writes the stealable count.
 */
using Framework.Core;
using Game.Common.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Game.FarmModule
{
    public class FarmTopView : UIView
    {
        /// <summary>
        /// Stays null until BindPresenter is called.
        /// </summary>
        private IFarmPresenter presenter;
        
        /// <summary>
        /// 偷窃作物节点列表
        /// </summary>
        private List<StealItem> _stealItems = new List<StealItem>();

        public FarmTopView(RectTransform transform) : base(transform)
        {
            Button btnClose1 = this.transform.Find("Content/BtnInvestigateCancel").GetComponent<Button>();
            btnClose1.onClick.AddListener(() =>
            {
                if (presenter != null)
                {
                    presenter.OnInvestigateCancelClick();

                }
            });

            // Unlike the first button, this one also posts "change.effect" with IntValue 1, even
            // when no presenter is bound.
            Button btnClose = this.transform.Find("Content/BtnClose").GetComponent<Button>();
            btnClose.onClick.AddListener(() =>
            {
                if (presenter != null)
                {
                    presenter.OnInvestigateCancelClick();
                }
                Bundle bundle = new Bundle();
                bundle.IntValue = 1;
                EventManager.Post("change.effect", bundle);
            });

            Transform stealItem = this.transform.Find("Content/StealItem");
            // The template itself becomes slot 0 and eight clones fill slots 1 to 8 under the same
            // parent, so valid indexes for InitStealItem are 0 to 8.
            for (int i = 0; i < 9; i++)
            {
                if (i == 0)
                {
                    StealItem a = new StealItem(stealItem);
                    _stealItems.Add(a);
                }
                else
                {
                    Transform trans = GameObject.Instantiate(stealItem);
                    trans.SetParent(stealItem.parent);
                    // After reparenting, the clone's local scale is set back to the template's so
                    // all nine labels match.
                    trans.localScale = stealItem.localScale;
                    StealItem a = new StealItem(trans);
                    _stealItems.Add(a);
                }
            }
        }

        public void BindPresenter(IFarmPresenter presenter)
        {
            this.presenter = presenter;
        }

        public void InitStealItem(int index, Vector3 worldPosition, int count)
        {
            StealItem item = _stealItems[index];
            // Converting into the parent's local space lets localPosition place the label exactly
            // over the given world point.
            Vector3 pos = item.transform.parent.InverseTransformPoint(worldPosition);
            item.transform.gameObject.SetActive(true);
            item.transform.localPosition = pos;
            item.labelCount.text = string.Format("可偷：<color=#FFD600>{0}</color>棵", count);

        }

        public void ResetStealItems()
        {
            for (int i = 0; i < _stealItems.Count; i++)
            {
                _stealItems[i].transform.gameObject.SetActive(false);
            }
        }
    }


    public class StealItem
    {
        public Transform transform;

        public Text labelCount;

        public StealItem(UnityEngine.Transform transform)
        {
            this.transform = transform;
            this.labelCount = transform.Find("LabelCount").GetComponent<Text>();
        }
    }
}
