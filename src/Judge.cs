using UnityEngine;

//内部判定
public static class Judge {

	//円の内部に座標があるか
	public static bool CircleInPosition(Vector2 center, float radius, Vector2 pos) {
		return Vector2.Distance(center, pos) <= radius;
	}

	//矩形の内部に座標があるか
	public static bool RectInPosition(Rect rect, Vector2 pos) {
		return rect.Contains(pos);
	}

	/// <summary>
	/// The rectangle's y axis is world Z.
	/// </summary>
	public static bool RectInPositionXZ(Rect rect, Vector3 pos) {
		return RectInPosition(rect, new Vector2(pos.x, pos.z));
	}

	/// <summary>
	/// xz holds world X and Z; height is ignored.
	/// </summary>
	public static bool CircleInPositionXZ(Vector2 xz, float radius, Vector3 pos) {
		return CircleInPosition(xz, radius, new Vector2(pos.x, pos.z));
	}
}
