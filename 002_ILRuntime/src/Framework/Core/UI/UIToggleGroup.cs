using System;
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Framework.Core.UI
{
	public class UIToggleGroup : MonoBehaviour
	{
		[SerializeField] private UIToggle[] Toggles;

		public Action<int> OnValueChange;

		public AnimationCurve curve;

		private int toggleGroupActive;

		/// <summary>
		/// Exactly the toggle at index is turned on and the rest are turned off. An out-of-range
		/// index turns them all off.
		/// </summary>
		public void SetToggleActive(int index)
		{
			for (var i = 0; i < Toggles.Length; i++)
			{
				var toggle = Toggles[i];
				// Null entries are skipped, so the group still works with gaps in its array.
				if (toggle == null)
					continue;
				toggle.SetActive(index == i);
			}

			// The index is stored even when no toggle matches it. GetActiveToggleIndex returns the
			// value as given.
			toggleGroupActive = index;
		}

		public int GetActiveToggleIndex()
		{
			return toggleGroupActive;
		}
	}
}
