/*
 * Tests whether a point lies inside an axis-aligned XZ rectangle built once at Start around the
 * transform, so later movement is ignored.
 */
using UnityEngine;

public class XZ2DRectCollider : MonoBehaviour {

	//判定用の長方形
	private Rect judgeRect = new Rect();

	static private float drawHeight{get{return 16f;}}


	//判定用長方形サイズ
	public Vector2 judgeRectSize = new Vector2();




	void Start()
	{

		//インスペクター上のサイズ指定
		judgeRect.xMin = transform.position.x - judgeRectSize.x * 0.5f;
		judgeRect.yMin = transform.position.z - judgeRectSize.y * 0.5f;
		judgeRect.xMax = transform.position.x + judgeRectSize.x * 0.5f;
		// judgeRectSize.y is the z extent: at (10, 0, 4) with size (6, 2), x spans 7 to 13 and z 3
		// to 5.
		judgeRect.yMax = transform.position.z + judgeRectSize.y * 0.5f;
	}

	void OnDrawGizmosSelected()
	{

		//ギズモ色
		Gizmos.color = Color.magenta;

		// The gizmo box is 16 units tall and follows the current position.
		Gizmos.DrawWireCube (transform.position, new Vector3 (judgeRectSize.x, drawHeight, judgeRectSize.y));
	}

	//判定を取りたい座標が内部にあるか？を指定された精度で判定
	public bool JudgeMyInPos(Vector3 judgePos)
	{

		//内部判定
		return Judge.RectInPositionXZ (judgeRect, judgePos);
	}
}
