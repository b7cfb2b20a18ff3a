/*
 * Tests whether a point lies inside a circle on the XZ plane, ignoring height. The centre is
 * copied once at Start, so moving the object later does not move the area. The selection gizmo
 * uses the current position, with 16-unit vertical lines at the edge.
 */
using UnityEngine;

public class XZ2DCircleCollider : MonoBehaviour {

	static private float drawHeight{get{return 16f;}}

	public Vector2 xzPos = new Vector2();
	public float judgeRad = 0f;




	void Start()
	{

		//フレーム開始時の位置を座標に代入
		xzPos.x = transform.position.x;
		// The Vector2's y carries world z.
		xzPos.y = transform.position.z;
	}

	void OnDrawGizmosSelected()
	{

		//線の描画位置
		Vector3 pos = transform.position;

		//ギズモ色
		Gizmos.color = Color.magenta;

		//判定枠を[UP]方向に延長させた線を[左]側で描画
		pos.x = transform.position.x + judgeRad;
		Gizmos.DrawLine (pos, pos + Vector3.up * drawHeight);

		//判定枠を[UP]方向に延長させた線を[右]側で描画
		pos.x = transform.position.x - judgeRad;
		Gizmos.DrawLine (pos, pos + Vector3.up * drawHeight);

		//判定枠を[UP]方向に延長させた線を[前]側で描画
		pos.x = transform.position.x;
		pos.z = transform.position.z + judgeRad;
		Gizmos.DrawLine (pos, pos + Vector3.up * drawHeight);

		//判定枠を[UP]方向に延長させた線を[後ろ]側で描画
		pos.z = transform.position.z - judgeRad;
		Gizmos.DrawLine (pos, pos + Vector3.up * drawHeight);
	}

	//判定を取りたい座標が内部にあるか？を指定された精度で判定
	public bool JudgeMyInPos(Vector3 judgePos)
	{

		//内部判定
		return Judge.CircleInPositionXZ (xzPos, judgeRad, judgePos);
	}
}
