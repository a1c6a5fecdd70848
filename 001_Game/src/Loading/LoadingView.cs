/*
 * Loading panel view holding the progress slider and label; the label shows a loading message,
 * which SetProgress follows with a count/total figure.
 */
using Framework.Core;
using UnityEngine;
using UnityEngine.UI;
using Game.Common.FarmConfigData;
using Game.Common;
using Game.Common.UI;
using DG.Tweening;

namespace Game.Loading
{
    public class LoadingView : UIView
    {
        private Transform _nodeMask;
        private Slider _sliderProgress;
        private Text _labelProgress;

        public LoadingView(RectTransform transform) : base(transform)
        {
            _nodeMask = this.transform.Find("Content/Progress/Mask");
            _sliderProgress = this.transform.Find("Content/Progress").GetComponent<Slider>();
            _labelProgress = this.transform.Find("Content/Progress/Text").GetComponent<Text>();
        }

        public void ResetProgress()
        {
            _labelProgress.text = "正在加载中...";
        }

        public void SetProgress(int value, int count, int totalCount)
        {
            // For count 3 and totalCount 10 the label ends in 3/10.
            _labelProgress.text = string.Format("正在加载中... {0}/{1}", count, totalCount);
        }

    }
}
