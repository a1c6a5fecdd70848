/*
 * Setting activeIndex passes true only to the target at that index and false to the others,
 * skipping null entries.
 */
using DG.Tweening;
using UnityEngine;

namespace Framework.Core.UI
{
	public class UISwitchLayout : MonoBehaviour
	{
		[SerializeField]
		private RectTransform[] targets;

		private int _activeIndex;
		public int activeIndex
		{
			get { return _activeIndex; }
			set
			{
				_activeIndex = value;
				for (var i = 0; i < targets.Length; i++)
				{
					var target = targets[i];
					if (target == null) continue;
					target.gameObject.SetActiveEx(value == i);
				}
			}
		}
	}
}
