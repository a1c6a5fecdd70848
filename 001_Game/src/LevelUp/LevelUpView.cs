/*
 * Level-up panel view: finds the close button and level label under Content, forwards close clicks
 * to the OnCloseClick delegate if one is set, and writes the level as a plain number.
 */
using DG.Tweening;
using Framework.Core;
using Game.Common.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Game.LevelUp
{
    public class LevelUpView : UIView
    {
        public System.Action OnCloseClick;
        private Text _labelLevel;

        public LevelUpView(RectTransform transform) : base(transform)
        {
            var closeBtn = this.transform.Find("Content/BtnClose").GetComponent<Button>();
            closeBtn.onClick.AddListener(() =>
            {
                if (OnCloseClick != null)
                {
                    OnCloseClick();
                }
            });
            _labelLevel = this.transform.Find("Content/LabelLevel").GetComponent<Text>();
        }

        public void SetLevel(int level)
        {
            _labelLevel.text = level.ToString();
        }
    }


}
