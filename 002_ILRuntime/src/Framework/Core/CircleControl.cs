using UnityEngine;

namespace Framework.Core
{
	/// <summary>
	/// Static helper with no state. It works on a point given by its x and y components.
	/// </summary>
	public class CircleControl
	{
		public static float calculateAngle(float x, float y)
		{
			// Angle of the point from the positive x axis, in degrees. For (3, 4) this gives about
			// 53.13. At (0, 0) it yields 0.
			var angle = Mathf.Atan2(y, x) * Mathf.Rad2Deg;
			angle = angle < 0 ? angle + 360f : angle; //防止 0 ~360  为负数
			return angle;
		}
	}
}
