/*
 * Drives a video reward popup: tapping the root hides it, BtnReceive raises OnVideoClick for the
 * owner to handle, and SetVideoCardCount writes the remaining card count into the label.
 */
using UnityEngine;
using UnityEngine.UI;
using Game.Common.UI;

namespace Game.FarmModule
{
    public class VideoView: BaseView
    {
        public System.Action OnVideoClick;
        private Text _textCard;

        #region UI
        protected override void OnBind()
        {
            var rooot = transform.GetComponent<Button>();
            rooot.onClick.AddListener(()=>
            {
                Hide();
            });
            var btnReceive = transform.Find("BtnReceive").GetComponent<Button>();
            btnReceive.onClick.AddListener(()=>
            {
                OnVideoClick?.Invoke();
            });

            _textCard = transform.Find("Label").GetComponent<Text>();
        }

        public void SetVideoCardCount(int count)
        {
            // The count sits inside full-width parentheses in the label text.
            _textCard.text = string.Format("（剩余视频券：{0}）", count);
        }
        #endregion
    }
}
