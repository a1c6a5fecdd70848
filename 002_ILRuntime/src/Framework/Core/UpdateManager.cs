using System;
using System.Collections.Generic;
using UnityEngine;

namespace Framework.Core
{
	/// <summary>
	/// The methods take a callback to add or remove, and hot-update scripts reach them through the
	/// generated binding. Each added callback runs once a frame.
	/// </summary>
	public class UpdateManager : MonoBehaviour
	{
		private readonly List<Action> updates = new List<Action>();

		public void AddUpdate(Action update)
		{
			if (update != null)
			{
				updates.Add(update);
			}
		}

		public void DelUpdate(Action update)
		{
			updates.Remove(update);
		}

		private void Update()
		{
			// A copy, so callbacks may add or remove callbacks while the frame runs.
			foreach (Action update in updates.ToArray())
			{
				update();
			}
		}
	}
}
