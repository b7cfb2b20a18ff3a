using UnityEngine;

/// <summary>
/// Easing curves of a ratio held to 0..1.
/// </summary>
public static class Parabola {

	//加速 t*t
	public static float CalcUpper(float ratio) {
		float t = Mathf.Clamp01(ratio);
		return t*t;
	}

	//減速 1-(1-t)*(1-t)
	public static float CalcLower(float ratio) {
		float t = 1f - Mathf.Clamp01(ratio);
		return 1f - t*t;
	}

	/// <summary>
	/// Rises from 0 past 1 and settles back at 1.
	/// </summary>
	public static float CalcOver(float ratio) {
		const float over = 1.70158f;
		float t = Mathf.Clamp01(ratio) - 1f;
		return 1f + (over + 1f)*t*t*t + over*t*t;
	}

	//山なり 0 → 1(0.5) → 0
	public static float CalcGlider(float ratio) {
		float t = Mathf.Clamp01(ratio);
		return 4f*t*(1f - t);
	}
}
