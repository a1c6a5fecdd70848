/*
 * Draws the guide overlay by moving a target Transform from elsewhere in the UI into GuideHand or
 * GuidePlant and putting it back later. Each Show call records the target's parent and sibling
 * index, and the matching Hide call restores them and clears the record. Clicks on
 * GuidePlant/GuideNode go to the bound presenter.
 */
using Game.Common.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Guide
{
    public class GuideView : UIView
    {
        private IGuidePresenter presenter;

        private Transform _nodeHandView;
        private Transform _nodePlantView;
        private Transform _nodeHand;

        private Transform _plantNode;
        private Transform _plantParent;
        private int _plantIndex;
        private Transform _handNode;
        private Transform _handParent;
        private int _handIndex;
        
        public GuideView(RectTransform transform) : base(transform)
        {
            _nodeHandView =this.transform.Find("GuideHand");
            _nodePlantView =this.transform.Find("GuidePlant");
            Button guideNode = this.transform.Find("GuidePlant/GuideNode").GetComponent<Button>();
            // The presenter is checked at click time, so a click before BindPresenter does
            // nothing.
            guideNode.onClick.AddListener(() =>
            {
                if (presenter != null)
                {
                    presenter.OnCloseClick();
                }
            });
            _nodeHand = this.transform.Find("GuideHand/Hand");
        }
        

        public void BindPresenter(IGuidePresenter presenter)
        {
            this.presenter = presenter;
        }

        public void ShowPlant(Transform guideNode)
        {
            _nodePlantView.gameObject.SetActive(true);
            _plantNode = guideNode;
            _plantParent = guideNode.parent;
            _plantIndex = guideNode.GetSiblingIndex();
            // For example, a target at sibling index 3 under its panel moves to index 1 inside
            // GuidePlant, and HidePlant returns it to index 3 of that panel.
            guideNode.SetParent(_nodePlantView);
            guideNode.SetSiblingIndex(1);
        }

        public void HidePlant()
        {
            // The null check lets Hide run without a prior Show. Clearing _plantNode stops a
            // second call from reparenting again.
            if (_plantNode != null)
            {
                _plantNode.SetParent(_plantParent);
                _plantNode.SetSiblingIndex(_plantIndex);
                _plantNode = null;
            }
            _nodePlantView.gameObject.SetActive(false);
        }

        public void ShowHand(Transform guideNode)
        {
            _nodeHandView.gameObject.SetActive(true);
            
            // The target's origin is converted into GuideHand's local space before reparenting,
            // and that point is used to place both the target and the hand.
            Vector3 worldPosition = guideNode.TransformPoint(Vector3.zero);
            Vector3 localPos = _nodeHandView.InverseTransformPoint(worldPosition);
            _handNode = guideNode;
            _handParent = guideNode.parent;
            _handIndex = guideNode.GetSiblingIndex();
            guideNode.SetParent(_nodeHandView);
            guideNode.localPosition = localPos;
            _nodeHand.localPosition = localPos;
            // SetParent left the target as the last child, so moving the hand after it makes uGUI
            // draw the hand on top.
            _nodeHand.SetSiblingIndex(_nodeHandView.childCount-1);
        }

        public void HideHand()
        {
            if (_handNode != null)
            {
                _handNode.SetParent(_handParent);
                _handNode.SetSiblingIndex(_handIndex);
                _handNode = null;
            }
            _nodeHandView.gameObject.SetActive(false);
        }
    }
}
