/*
 * Wraps the shop's root view and decides how its close button closes the shop. Without a shop-man
 * node it asks the presenter to fade out and close; with one, the content shrinks into that node
 * and the module is closed directly. ItemShopModule sets the presenter and node after
 * construction.
 */
using UnityEngine;
using UnityEngine.UI;
using Framework.Core;
using Game.Common.UI;
using DG.Tweening;
using Game.Common.FarmData;
using Game.Common.FarmConfigData;
using Game.Common;

namespace Game.ItemShop
{
    public class ItemShopView : UIView
    {
        private IShopPresenter _presenter;
        private Transform _nodeShopMan;

        private Transform _content;

        public ItemShopView(RectTransform transform) : base(transform)
        {
            _content = transform.Find("Content");
            var closeBtn = this.transform.Find("Content/BtnClose").GetComponent<Button>();
            closeBtn.onClick.AddListener(() =>
            {
                if (_nodeShopMan == null)
                {
                    if (_presenter!=null)
                    {
                        _presenter.OnCloseClick();
                    }
                    else
                    {

                    }
                }
                else{
                    // Runs after the shrink: puts the content back to its resting position and
                    // scale so the next open starts normal, then closes the module.
                    TweenCallback callback = () =>
                    {
                        _content.localPosition = Vector3.zero;
                        _content.localScale = Vector3.one;
                        if (_presenter != null)
                        {
                            _presenter.CloseModule();
                        }
                    };
                    Sequence sequence = DOTween.Sequence();
                    Tweener tweenMove = _content.DOMove(_nodeShopMan.position, 0.2f);
                    Tweener tweenScale = _content.DOScale(Vector3.zero, 0.2f);
                    // Both tweens are inserted at time 0, so the move and the scale run together
                    // for 0.2 s before the callback.
                    sequence.Insert(0, tweenMove);
                    sequence.Insert(0, tweenScale);
                    sequence.AppendCallback(callback);
                }
            });
        }

        public void SetShopMan(object obj)
        {
            // A value that is not a Transform leaves the node null, so closing falls back to the
            // presenter's fade.
            _nodeShopMan = obj as Transform;
            if (_nodeShopMan == null)
            {
                Debug.LogWarning("Setting IslandShopMan Error!!!");
            }
        }

        public void SetPresenter(IShopPresenter presenter)
        {
            _presenter = presenter;
        }
    }


}
