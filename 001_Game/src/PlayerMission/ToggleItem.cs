/*
 * Drives one day toggle in a mission list. The constructor caches four labels and two lock
 * overlays, found by child path under the given transform. Update writes the same day label into
 * all four labels and shows both locks when the day is later than the creation day. Update can be
 * called again to rebind the item.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Game.PlayerMission
{
    public class ToggleItem
    {
        private int _day;
        /// <summary>
        /// Holds the plain and lock labels of both the Off and On states, so one loop relabels the
        /// toggle whichever state is showing.
        /// </summary>
        private List<Text> _allText;
        private Transform _nodeOffLock;
        private Transform _nodeOnLock;

        /// <summary>
        /// Children are found by fixed paths. If a path is missing, Find returns null and the
        /// GetComponent call on it throws.
        /// </summary>
        public ToggleItem(Transform transform)
        {
            _allText = new List<Text>();

            var text = transform.Find("Off/Text").GetComponent<Text>();
            _allText.Add(text);
            var textOffLock = transform.Find("Off/Lock/Text (1)").GetComponent<Text>();
            _allText.Add(textOffLock);
            var textOn = transform.Find("On/Text").GetComponent<Text>();
            _allText.Add(textOn);
            var textOnLock = transform.Find("On/Lock/Text (1)").GetComponent<Text>();
            _allText.Add(textOnLock);
            _nodeOffLock = transform.Find("Off/Lock");
            _nodeOnLock = transform.Find("On/Lock");
        }

        public void Update(int day, int creatDay)
        {
            // Only days 1 to 10 get a label. Any other value, including 0, leaves the string empty
            // and blanks every text.
            var daystr = string.Empty;

            switch (day)
            {
                case 1:
                    daystr = "第一天";
                    break;
                    case 2:
                    daystr = "第二天";
                    break;
                    case 3:
                    daystr = "第三天";
                    break;
                    case 4:
                    daystr = "第四天";
                    break;
                    case 5:
                    daystr = "第五天";
                    break;
                    case 6:
                    daystr = "第六天";
                    break;
                    case 7:
                     daystr = "第七天";
                    break;
                    case 8:
                    daystr = "第八天";
                    break;
                    case 9:
                    daystr = "第九天";
                    break;
                    case 10:
                    daystr = "第十天";
                    break;
            }

            foreach (var item in _allText)
            {
                item.text = daystr;
            }
            // A day after creatDay is locked. With creatDay 3, day 5 shows both locks and day 3
            // hides them. Both states get the same flag, so the lock matches whichever toggle
            // state is active.
            _nodeOffLock.gameObject.SetActive(creatDay < day);
            _nodeOnLock.gameObject.SetActive(creatDay < day);
        }
    }
}
