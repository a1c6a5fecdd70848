/*
 * Feeds a list of Rank entries to a list widget as RewardRankListItem rows. The row count comes
 * from the data. Binding creates a row and hooks its two buttons to the presenter. Update and
 * repaint are forwarded to the row. SetPresenter and SetData must be called before rows are bound
 * or updated, and isAnimal decides which self-reward presenter call the claim button makes.
 */
using System.Collections.Generic;
using Game.Common;
using Game.Common.FarmData;
using Game.Common.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Game.RankModule
{
    public class RewardRankListAdapter : IUIListAdapter<RewardRankListItem>
    {
        private List<Rank> _data;
        private IRankPresenter rankPresenter;
        private bool isAnimal;

        public void SetPresenter(IRankPresenter rankPresenter, bool isAnimal)
        {
            this.rankPresenter = rankPresenter;
            this.isAnimal = isAnimal;
        }

        public void SetData(List<Rank> _data)
        {
            this._data = _data;
        }

        public int GetElementCount()
        {
            // Data that has not been set yields an empty list rather than an error.
            if (_data == null)
            {
                return 0;
            }
            return _data.Count;
        }

        public RewardRankListItem OnElementBind(RectTransform transform)
        {
            RewardRankListItem element = new RewardRankListItem();
            element.Init(transform);
            element.btnReward.onClick.AddListener(() =>
            {
                // The index is read when the button is clicked, not when it is bound, so the
                // handler uses whatever position the row holds at that moment.
                int index = element.index;
                rankPresenter.OnRankRewardClick(_data[index].Items);
            });
            element.btnReceiveReward.onClick.AddListener(() =>
            {
                // isAnimal is fixed by SetPresenter, so every row in this adapter sends the same
                // claim call.
                if (isAnimal)
                {
                    rankPresenter.OnSelfAnimalRewardClick();
                }
                else
                {
                    rankPresenter.OnSelfAdventureRewardClick();
                }
            });
            return element;
        }

        public void OnElementRepaint(int index, RewardRankListItem element)
        {
            element.Repaint();
        }

        public void OnElementUpdate(int index, RewardRankListItem element)
        {
            // The list widget must pass an index below GetElementCount; otherwise the list lookup
            // throws.
            element.UpdateData(_data[index]);
        }
    }
}
