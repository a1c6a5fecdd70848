/*
 * Simple popup whose only wired behaviour is a close button, found by path in OnBind, that hides
 * the view.
 */
using Framework.Core;
using Game.Common;
using Game.Common.FarmConfigData;
using Game.Common.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Ranch
{
    public class RuleView : BaseView
    {
        public RuleView()
        {

        }

        protected override void OnBind()
        {
            var btnClose = transform.Find("BtnClose").GetComponent<Button>();
            btnClose.onClick.AddListener(() =>
            {
                Hide();
            });
        }
    }
}
