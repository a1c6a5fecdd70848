/*
 * Builds the room screen from fixed child paths in its constructor and forwards button clicks to
 * the presenter. It exposes setters for the room id, the reward, the start and wait buttons, and
 * three player seats. Each seat is a PlayerItem that remembers its nodes and the model index it
 * shows. That stored index lets SetPlayerModel rebuild the prefab instance only when the model
 * changes.
 */
using System;
using Framework.Core;
using Game.Common;
using Game.Common.UI;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace Game.IslandRoom
{
    public class IslandRoomView : UIView
    {
        private IIslandRoomPresenter _presenter;

        private Text _labelRoomId;
        private Button _btnStart;
        private Button _btnWait;
        private Text _labelReward;

        /// <summary>
        /// Holds one item per seat, with the list index equal to the seat index the presenter
        /// passes.
        /// </summary>
        private System.Collections.Generic.List<PlayerItem> _playerItems = new System.Collections.Generic.List<PlayerItem>();
       
        #region Build UI

        public IslandRoomView(RectTransform transform) : base(transform)
        {
            // These paths must match the view prefab. Transform.Find returns null for a missing
            // child, and GetComponent on that null throws.
            Button btnClose = this.transform.Find("Content/BtnClose").GetComponent<Button>();
            btnClose.onClick.AddListener(() =>
            {
                _presenter.OnCloseClick();
            });

            _btnStart = this.transform.Find("Content/BtnStart").GetComponent<Button>();
            _btnStart.onClick.AddListener(() =>
            {
                if (_presenter != null)
                {
                    _presenter.OnStartClick();
                }
            });

            _btnWait = this.transform.Find("Content/BtnWait").GetComponent<Button>();

            Button btnLeft = this.transform.Find("Content/BtnLeft").GetComponent<Button>();
            // A click before SetPresenter is ignored through the null-conditional call.
            btnLeft.onClick.AddListener(() => _presenter?.OnLeftClick());
            Button btnRight = this.transform.Find("Content/BtnRight").GetComponent<Button>();
            btnRight.onClick.AddListener(() => _presenter?.OnRightClick());

            _labelRoomId = this.transform.Find("Content/Title/LabelRoom").GetComponent<Text>();
            _labelReward = this.transform.Find("Content/Reward/LabelValue").GetComponent<Text>();

            // Seats are found as "Content/Player0" to "Content/Player2"; index must stay below 3
            // in every setter.
            for (int i = 0; i < 3; i++)
            {
                Transform node = this.transform.Find("Content/Player" + i);

                PlayerItem playerItem = new PlayerItem(node);
                _playerItems.Add(playerItem);
            }
        }

        #endregion

        #region UIView Handle Layout

        #region API interface

        public void SetPresenter(IIslandRoomPresenter presenter)
        {
            _presenter = presenter;
        }
        #endregion

        public void SetReward(int reward)
        {
            _labelReward.text = reward.ToString();
        }

        public void SetStartActive(bool active)
        {
            _btnStart.gameObject.SetActive(active);
        }

        public void SetWaitActive(bool active)
        {
            _btnWait.gameObject.SetActive(active);
        }

        public void SetRoomId(string roomId)
        {
            _labelRoomId.text = string.Format("房间号： {0}", roomId);
        }

        /// <summary>
        /// A null player shows the waiting label and removes the seat's model. Otherwise the model
        /// index drawn is ModelID − 1, so ModelID 1 loads "PrefabsPlayer/Player0".
        /// </summary>
        public void SetPlayer(int index, bool isOwner, Common.FarmData.AdventurePlayer player)
        {
            PlayerItem playerItem = _playerItems[index];

            if (player != null)
            {
                playerItem.labelName.text = player.NickName;
                playerItem.nodeOwner.gameObject.SetActive(isOwner);

                SetPlayerModel(index, player.ModelID - 1);
            }
            else
            {
                playerItem.labelName.text = "等待加入";
                playerItem.nodeOwner.gameObject.SetActive(false);
                ClearPlayerModel(index);
            }
        }

        /// <summary>
        /// Returns early when the seat already shows this model. Otherwise the previous instance is
        /// destroyed, then "PrefabsPlayer/Player{model}" is loaded and instantiated under the seat
        /// at (0, −100) with scale 3.5. A ModelPlayer is built on the new transform.
        /// </summary>
        public void SetPlayerModel(int index, int model)
        {
            PlayerItem playerItem = _playerItems[index];
            if (playerItem.model == model)
            {
                return;
            }

            playerItem.model = model;
            if (playerItem.nodeModel != null)
            {
                GameObject.Destroy(playerItem.nodeModel.gameObject);
            }

            string thumnbName = string.Format("PrefabsPlayer/Player{0}", model);
            GameObject playerTb = Manager<ResManager>.Instance.Load<GameObject>(thumnbName);
            GameObject go = UnityEngine.Object.Instantiate(playerTb) as GameObject;

            Transform model_trans = go.transform;
            model_trans.SetParent(playerItem.node);
            model_trans.localPosition = new Vector2(0, -100);
            model_trans.localScale = 3.5f * Vector3.one;

            playerItem.nodeModel = model_trans;

            IslandCreate.ModelPlayer modelPlayer = new IslandCreate.ModelPlayer(model_trans);
        }


        /// <summary>
        /// Resetting to −1 makes the next SetPlayerModel rebuild even the model that was shown
        /// before.
        /// </summary>
        private void ClearPlayerModel(int index)
        {
            PlayerItem playerItem = _playerItems[index];
            playerItem.model = -1;

            if (playerItem.nodeModel != null)
            {
                GameObject.Destroy(playerItem.nodeModel.gameObject);
                playerItem.nodeModel = null;
            }
        }
        #endregion
    }

    /// <summary>
    /// Caches one seat's nodes and owns the model instance under it, which the view destroys
    /// whenever the model is replaced or cleared.
    /// </summary>
    public class PlayerItem
    {
        public Transform node;
        public Text labelName;
        public Transform nodeOwner;

        public Transform nodeModel;

        /// <summary>
        /// −1 means no model is shown; it differs from every prefab index used, so the first
        /// SetPlayerModel always builds.
        /// </summary>
        public int model = -1;

        public PlayerItem(Transform node)
        {
            this.node = node;
            labelName = this.node.Find("LabelName").GetComponent<Text>();
            nodeOwner = this.node.Find("NodeOwner");
        }
    }
}
