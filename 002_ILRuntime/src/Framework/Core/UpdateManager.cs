using System;
using UnityEngine;

namespace Framework.Core
{
	/// <summary>
	/// The methods take a callback to add or remove, and hot-update scripts reach them through the
	/// generated binding.
	/// </summary>
	public class UpdateManager : MonoBehaviour
	{
		public void AddUpdate(Action update)
		{
		}

		public void DelUpdate(Action update)
		{
		}
	}
}
