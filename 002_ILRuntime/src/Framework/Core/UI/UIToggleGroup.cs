using System;
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Framework.Core.UI
{
	public class UIToggleGroup : MonoBehaviour, IPointerClickHandler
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

		/// <summary>
		/// A click on one of the group's toggles selects it and raises OnValueChange. The toggle is
		/// found in Toggles, else by the "Toggle{i}" name the views give it, else by child order.
		/// </summary>
		public void OnPointerClick(PointerEventData eventData)
		{
			for (var i = 0; i < transform.childCount; i++)
			{
				var child = transform.GetChild(i) as RectTransform;
				if (child == null || !child.gameObject.activeSelf || !RectTransformUtility.RectangleContainsScreenPoint(child, eventData.position))
					continue;
				var index = Array.FindIndex(Toggles, x => x != null && x.transform == child);
				if (index < 0 && !int.TryParse(child.name.Substring(child.name.TrimEnd("0123456789".ToCharArray()).Length), out index))
					index = i;
				SetToggleActive(index);
				if (OnValueChange != null)
					OnValueChange(index);
				return;
			}
		}
	}
}
