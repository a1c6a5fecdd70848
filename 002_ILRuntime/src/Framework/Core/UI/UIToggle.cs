/*
 * SetActive shows or hides activeTransform's object and does nothing when none is assigned. Any
 * exception is logged with the object's name instead of thrown.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Framework.Core.UI
{
	public class UIToggle : MonoBehaviour
	{
		[SerializeField] private RectTransform activeTransform;

		public void SetActive(bool value)
		{
			try
			{
				if (activeTransform != null)
					activeTransform.gameObject.SetActiveEx(value);
			}
			catch (Exception ex)
			{
				Debug.Log($"UIToggle SetActive:{gameObject.name}.{ex}");
			}
		}
	}
}
