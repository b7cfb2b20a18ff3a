/*
 * Static helpers that format seconds as a clock, replace a colour's alpha and take a float's sign.
 */
using UnityEngine;

//変換処理
public static class Converter {

	/// <summary>
	/// Seconds as "mm:ss.ff"; e.g. 75.5 gives "01:15.50".
	/// </summary>
	public static string FloatToTimeStr(float time) {
		// Truncates rather than rounds, and minutes aren't capped, so 3600 seconds gives
		// "60:00.00".
		int hundredth = (int)(time * 100f);
		return string.Format("{0:00}:{1:00}.{2:00}", hundredth / 6000, hundredth / 100 % 60, hundredth % 100);
	}

	//不透明度だけを変えた色
	public static Color SetAlpha(Color color, float alpha) {
		color.a = alpha;
		return color;
	}

	//符号 (-1, 0, 1)
	public static float NormalizeFloat(float value) {
		if(value > 0f) { return 1f; }
		if(value < 0f) { return -1f; }
		return 0f;
	}
}
