/*
 * Fills the dog detail popup from the cached DogConfig entry for a dog number: name, steal-rate
 * range, food value, injury value, icon and a status line. The status depends on three things:
 * whether the dog is used, whether its expiry has passed by local time, and whether the viewer is
 * the owner. Only an owner looking at a working dog gets a live countdown, run by the UpdateTime
 * coroutine hosted on the time label.
 */
using Framework.Core;
using Framework.Core.UI;
using Game.Common;
using Game.Common.FarmConfigData;
using Game.Common.UI;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
namespace Game.DetailDog
{
    public class DetailDogView : UIView
    {
        Image _sprite;
        Text _labelName;
        Text _labelSteal;
        Text _labelWeath;
        Text _labelHurt;
        Text _labelTime;
        public DetailDogView(RectTransform transform) : base(transform)
        {
            _sprite = this.transform.Find("Content/Item/Sprite").GetComponent<Image>();
            _labelName = this.transform.Find("Content/Item/LabelName").GetComponent<Text>();
            _labelSteal = this.transform.Find("Content/Steal/LabelValue").GetComponent<Text>();
            _labelWeath = this.transform.Find("Content/Food/LabelValue").GetComponent<Text>();
            _labelHurt = this.transform.Find("Content/Hurt/LabelValue").GetComponent<Text>();
            _labelTime = this.transform.Find("Content/Time/LabelValue").GetComponent<Text>();
        }

        public void SetData(bool used, int dog, DateTime dogExpried, bool isSelf)
        {
            // Stops any countdown left over from an earlier SetData so that only one coroutine
            // writes the time label.
            _labelTime.StopAllCoroutines();
            var dogConfig = CacheManager.GetData<DogConfig>();
            var dogItem = dogConfig.data.Find((x) => x.Dog == dog);
            _labelName.text = dogItem.Description;
            // Rates are scaled to percent, so MinRate 0.05 and MaxRate 0.2 show "5%-20%".
            _labelSteal.text = string.Format("{0}%-{1}%", dogItem.MinRate * 100, dogItem.MaxRate * 100);
            var nowTime = DateTime.Now.Ticks;
            var expriedTime = dogExpried.Ticks;
            // An unused dog gets only a status text where the timer would be.
            if (!used)
            {
                _labelTime.text = "未使用！";
            }
            else
            {
                // Expiry is checked by comparing ticks from local DateTime.Now against dogExpried.
                if (nowTime >= expriedTime)
                {
                    _labelHurt.text = string.Format("{0}%", 100);
                    _labelTime.text = "饥饿状态！";
                    _labelSteal.text = "48%-48%";
                }
                else if (isSelf)
                {
                    // Injury is shown as InjuryRadio plus 100 percent, so 30 gives "130%".
                    _labelHurt.text = string.Format("{0}%", dogItem.InjuryRadio + 100);
                    _labelTime.StartCoroutine(UpdateTime(expriedTime));
                }
                else
                {
                    _labelHurt.text = string.Format("{0}%", dogItem.InjuryRadio + 100);
                    _labelTime.text = "工作中！";
                }
            }
            _labelWeath.text = dogItem.Food.ToString();
            var spritePath = IconUtil.GetDogIcon(dog);
            var sprite = Manager<ResManager>.Instance.Load<Sprite>(spritePath);
            _sprite.sprite = sprite;
            _sprite.SetNativeSize();
        }

        IEnumerator UpdateTime(long expriedTime)
        {
            for (; ; )
            {
                var nowTime = DateTime.Now.Ticks;
                var leftTime = expriedTime - nowTime;
                // Once the expiry passes, the label switches to the hungry text and the coroutine
                // ends.
                if (leftTime < 0)
                {
                    _labelTime.StopAllCoroutines();
                    _labelTime.text = "饥饿状态！";
                    yield break;
                }
                else
                {
                    var ts = new TimeSpan(leftTime);
                    var day = ts.Days;
                    // With a day or more left, days are folded into the hour field, so 1 day
                    // 3:05:09 shows "27:05:09". Under a day the text is zero-padded hh:mm:ss.
                    if (day > 0)
                    {
                        var time2 = ts.ToString(@"mm\:ss");
                        var totalHour = day * 24 + ts.Hours;
                        _labelTime.text = string.Format("{0}:{1}", totalHour, time2);
                    }
                    else
                    {
                        _labelTime.text = ts.ToString(@"hh\:mm\:ss");
                    }
                }
                // Recomputes the remaining time every 0.02 seconds, so the label stays current to
                // the second.
                yield return new WaitForSeconds(0.02f);
            }
        }
    }
}
