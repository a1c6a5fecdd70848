/*
 * Single-label notice view: SetLabel sets its text, and a click on the Content node hides it
 * before the owner's timer does.
 */
using DG.Tweening;
using Game.Common.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Toast
{
    public class ToastView : UIView
    {
        Text label;

        public ToastView(RectTransform transform) : base(transform)
        {
            label = ((Transform)transform).Find("Content/Label").GetComponent<Text>();


            var btnClose = ((Transform) transform).Find("Content").GetComponent<Button>();
            btnClose.onClick.AddListener(() =>
            {
                Hide();
            });
        }

        public void SetLabel(string content)
        {
            label.text = content;
        }
    }
}
