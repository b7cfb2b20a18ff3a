/*
 * Handles one collectible jewel. It spins until the player enters its XZ circle, then rides above
 * the player facing the camera while a 50-frame effect (0.04 per frame up to 2) plays on it and
 * its icon. It then returns to its original parent and deactivates, and CheckGet stays true for
 * GameScene's count.
 */
using UnityEngine;
using UnityEngine.UI;



//ジュエルの管理クラス
public class JewelController : MonoBehaviour {

	//プレイヤー制御スクリプト参照
	public PlayerController playerCont = null;

	//プレイヤー発見時のジュエルの親オブジェクト
	public Transform jewelParentTrans;
	
	//XZ軸円判定
	public XZ2DCircleCollider xzCollider = null;
	
	//取得したジュエルを表すアイコン
	public Image iconImage = null;

	//宝石の奥にある光
	public ParticleSystem doorFire = null;



	//取得フラグ(以後、プレイヤーに追従して動く)
	private bool getFlg = false;

	//取得した際の効果ratio用
	private float getEffectRatio = 0f;
	
	
	
	// Use this for initialization
	void Start () {

		//火の粉は描画しない
		doorFire.Stop ();

		//UIは灰色で描画
		iconImage.color = new Color (0.2f, 0.2f, 0.2f, 1f);

		//親情報を把握
		jewelParentTrans = transform.parent;
	}
	
	
	
	
	
	// Update is called once per frame
	void Update () {

		//ポーズ画面出現中は処理を行わない
		if (Time.timeScale == 0f) 
		{
			// Spin and effect advance per frame, not by scaled time, so they must be skipped while
			// paused.
			return;
		}
		
		//まだ手に入ってないなら(手に入ると子オブジェクト化する)
		if (getFlg == false) 
		{
			
			//回転
			transform.Rotate(0f, 1f, 0f);
			
			//円判定が機能しているかどうか、機能しているならプレイヤーの子オブジェクトにする
			getFlg = xzCollider.JudgeMyInPos(playerCont.transform.position);
			
			//ゲット時の処理(親を変更して円による検知を行わないようにしている)
			if(getFlg)
			{
				// Sits 3 units above the player; the circle test stops because that branch no
				// longer runs.
				transform.SetParent(playerCont.transform);
				transform.localPosition = new Vector3(0f, 3f, 0f);
				SoundManager.PlaySE("GetJewel");
				doorFire.Play();
			}
		}
		else
		{
			//取得後
			
			//常にプレイヤーの視線方向に向かせる
			transform.LookAt(playerCont.cameraCont.myCamera.transform);
			
			//回転を追加
			transform.Rotate(0f, Parabola.CalcLower(getEffectRatio) * -180f, 0f);
			
			//ジュエルのicon画像を通常色にする
			iconImage.color = Color.white;
			// Scale is 2 minus Parabola.CalcOver of the ratio, recomputed every frame.
			iconImage.rectTransform.localScale = Vector3.one * 2f - Vector3.one * Parabola.CalcOver(getEffectRatio);
			iconImage.rectTransform.rotation = Quaternion.Euler(0f, 0f, Parabola.CalcLower(getEffectRatio) * 120f);
			
			//演出進行
			getEffectRatio += 0.04f;
			
			//演出終了時
			if(getEffectRatio >= 2f)
			{
				//アイコン位置に移動
				transform.SetParent(jewelParentTrans);
				
				//ジュエル自体を非表示
				gameObject.SetActive(false);
			}
		}
	}




	//ジュエルを手に入れているかどうかを外部から確認できるようにする関数
	public bool CheckGet()
	{
		return getFlg;
	}
}
