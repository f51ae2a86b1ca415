// Stand-in for NGUI 3.x NGUIMath: moving a widget by whole pixels, and the spring step used by SpringPanel.
using UnityEngine;

public static class NGUIMath
{
	/// <summary>
	/// Unlike NGUI, anchor offsets are not shifted along.
	/// </summary>
	public static void MoveWidget(UIRect w, float x, float y)
	{
		Transform t = w.transform;
		t.localPosition += new Vector3(Mathf.FloorToInt(x + 0.5f), Mathf.FloorToInt(y + 0.5f), 0f);
	}

	// the share of the way a spring of this strength covers in deltaTime seconds (1 for very strong springs)
	public static float SpringLerp(float strength, float deltaTime)
	{
		if (deltaTime > 1f) deltaTime = 1f;
		float step = 0.001f * strength;
		if (step >= 1f) return 1f;
		int ms = Mathf.RoundToInt(deltaTime * 1000f);
		return 1f - Mathf.Pow(1f - step, ms);
	}

	public static Vector3 SpringLerp(Vector3 from, Vector3 to, float strength, float deltaTime)
	{
		return from + (to - from) * SpringLerp(strength, deltaTime);
	}
}
