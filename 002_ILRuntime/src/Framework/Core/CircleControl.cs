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
			// Divides y by the distance from the origin, sqrt(x² + y²). For (3, 4) this gives 4 /
			// 5 = 0.8. At (0, 0) it divides 0 by 0 and yields NaN.
			var sin = y / Mathf.Pow(Mathf.Pow(x, 2) + Mathf.Pow(y, 2), 0.5f);
			sin = sin < 0 ? sin + 360f : sin; //防止 0 ~360  为负数
			return sin;
		}
	}
}
