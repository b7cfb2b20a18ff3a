/*
 * Orbits the camera around this pivot. A finger that begins inside an inspector-set screen
 * rectangle turns the pivot horizontally, a ray pulls the camera in front of obstructions, and the
 * result is eased in with a lerp. Nothing moves unless other code calls Control each frame.
 */
using UnityEngine;

public class CameraController : MonoBehaviour {

	
	public RayJudge cameraRay;

	public Camera myCamera;

	public OptionWindow optionWindow;

	//注視スプライトを出現させれる矩形の中にタップ情報が存在したら、スプライトを出現する処理
	//範囲は、インスペクター上からUV座標を指定することで行う。
	
	//LDのUV座標（左下座標）
	[SerializeField]private Vector2 contJudgeRectUVPosLD;

	//RUのUV座標（右上座標）
	[SerializeField]private Vector2 contJudgeRectUVPosRU;
	
	//上記UV指定から作成されたRect
	private Rect contJudgeRect = new Rect();



	//1フレーム前のカメラ位置
	private Vector3 oldPos = Vector3.zero;

	//目標カメラ位置
	private Vector3 destPos = Vector3.zero;

	//1フレーム前のカメラ角度
	private Quaternion oldRot = Quaternion.identity;
	
	//目標カメラ角度
	private Quaternion destRot = Quaternion.identity;

	//操作している指ID
	private int contFingerID = -1;
	


	/// <summary>
	/// Converts the UV corners to pixels once, so later screen-size changes are ignored; on a
	/// 1920-wide screen, x values 0.5 and 1 give 960 to 1920.
	/// </summary>
	void Start()
	{

		//上記UV指定から作成されたRectにUV座標指定を結びつける
		contJudgeRect.xMin = Screen.width * contJudgeRectUVPosLD.x;
		contJudgeRect.yMin = Screen.height * contJudgeRectUVPosLD.y;
		contJudgeRect.xMax = Screen.width * contJudgeRectUVPosRU.x;
		contJudgeRect.yMax = Screen.height * contJudgeRectUVPosRU.y;


	}

	//制御
	public void Control()
	{

		//1フレーム前のカメラ位置を代入
		oldPos = myCamera.transform.position;

		//1フレーム前のカメラ角度を代入
		oldRot = myCamera.transform.rotation;

		//まだ操作している指が見つかっていないなら
		if (contFingerID == -1) {

			//操作している指を検索
			contFingerID = MultiTapManager.CheckTouchPhase(TouchPhase.Began, contJudgeRect);

		}

		//指が見つかっていたら
		if (contFingerID != -1) {

			//操作している指のタッチ情報
			Pointer<Touch> touchFinger = MultiTapManager.GetTouchFinger (contFingerID);
			
			// Began and Stationary do nothing; movement turns the pivot 0.4 degrees per pixel, so
			// a 50-pixel swipe turns it 20 degrees.
			switch (touchFinger.entity.phase) {
				
				//タッチ情報終了
			case TouchPhase.Ended :
			// Release clears the finger, and the jump to Moved still applies the final delta.
			case TouchPhase.Canceled :
				
				//操作指情報を削除
				contFingerID = -1;
				
				//何でもよいから抜ける
				goto case TouchPhase.Moved;
				
				
				//移動
			case TouchPhase.Moved :
				
				//カメラ水平回転 (▲水平動作.x 1フレ前の位置座標)
				transform.Rotate(0f, touchFinger.entity.deltaPosition.x * 0.4f, 0f);
				
				break;
				
			}
		}


		//感知レイ情報
		RaycastHit hitInfo;

		//遮蔽物が感知される場合(ただし、矢は除く)
		if (cameraRay.CheckRay(out hitInfo) && hitInfo.transform.gameObject.name != "arrow") {

			//カメラ位置座標に感知位置を代入
			Vector3 cameraPos = hitInfo.point;

			//ショートカット用名前
			string name = hitInfo.transform.gameObject.name;

			//再取得用、特定の物体以外の場合
			if(name != "MainShrine" && name != "Barn")
			{
				//カメラを持ちあげる
				cameraPos.y += 8f - hitInfo.distance;
			}

			//カメラ座標に計算後の座標を代入
			myCamera.transform.position = cameraPos;

			//カメラ回転に回転情報を代入 (プレイヤーを捉えるような向き)
			myCamera.transform.LookAt (transform);


		} else {

			//カメラ座標に指定位置を代入
			myCamera.transform.localPosition = new Vector3(0f, 0f, -8f);

			//カメラ回転に指定位置を代入
			myCamera.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
			
		}


		//現在の状態をセット
		destPos = myCamera.transform.position;
		// The camera was placed directly, either at the hit point raised by 8 minus the distance
		// (distance 3 raises it 5; MainShrine and Barn stay unraised) and facing the pivot, or 8
		// units behind it; that pose becomes only the target.
		destRot = myCamera.transform.rotation;

		//1フレーム前の状態と現在の状態を結びつける
		myCamera.transform.position = Vector3.Lerp (oldPos, destPos, 0.2f);
		// Moves 20% of the way from last frame's pose toward the target per call, smoothing jumps.
		myCamera.transform.rotation = Quaternion.Lerp (oldRot, destRot, 0.2f);

	}
}
