// Stand-in for the TouchControlsKit asset's InputManager: only GetAxis, which the scripts call,
// and SetAxis, through which the start reports what an on-screen controller reads now.
using System.Collections.Generic;

namespace TouchControlsKit
{
	public static class InputManager
	{
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		public static float GetAxis(string controllerName, string axisName)
		{
			float value;
			return axes.TryGetValue(controllerName + "/" + axisName, out value) ? value : 0f;
		}

		public static void SetAxis(string controllerName, string axisName, float value)
		{
			axes[controllerName + "/" + axisName] = value;
		}
	}
}
