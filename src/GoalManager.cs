/*
 * Detects the player entering the goal rectangle and runs the clear sequence once. It records the
 * time, saves and uploads it when it beats the stored best, stops the player in a clear pose,
 * shows the result UI, calls ads.Show and takes over the camera. Entering the rectangle is enough
 * to clear; the jewel check only sets the animator's OpenFlg. GameScene reads goalFlg through
 * CheckGoal to stop the timer and control. A failed upload offers a retry dialog.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class GoalManager : MonoBehaviour {


	//プレイヤー制御スクリプト参照
	public PlayerController playerCont = null;

	//獣人型
	public Animator goalAnimator = null;
	public XZ2DRectCollider goalCollider = null;
	public Transform playerGoalPos = null;
	public Transform goalCameraTrans = null;

	public ResultManager resultManager = null;

	public UnityEngine.UI.Image achieveImage = null;

	public GameScene gameScene;

	public ConnectManager connect;
	
	public ADSManager ads;


	/// <summary>
	/// Latched on the first frame inside the rectangle; never cleared here.
	/// </summary>
	private bool goalFlg;
	/// <summary>
	/// Copy of GameScene.deltaTime at that frame. A stored best below zero means no record, so the
	/// first clear always uploads.
	/// </summary>
	private float goalTime;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		//解錠判定
		goalAnimator.SetBool ("OpenFlg", gameScene.CheckAllGet ());

		//プレイヤーがゴール判定に当たっているか？
		if (goalCollider.JudgeMyInPos (playerCont.transform.position)) 
		{

			//ゴールしていないフラグなら
			if (!goalFlg) 
			{
				//開始
				goalTime = gameScene.deltaTime;

				
				//ハイスコアを取得
				float loadTime = SaveManager.LoadBestTime (gameScene.stageID);
				//最高得点を更新できた場合 もしくは 最高記録が存在しない場合
				if (loadTime < 0f || goalTime < loadTime) {

					//最高記録を更新
					UpdateHiScore ();

				}
				
				
				goalAnimator.gameObject.SetActive (false);

				//現在の形態に応じたクリアアニメーション
				switch (playerCont.GetForm ())
				{
				case PlayerController.Form.Human:
					playerCont.humanAnimator.SetTrigger ("ClearTrg");
					break;
				case PlayerController.Form.Fox:
					playerCont.foxAnimator.SetTrigger ("ClearTrg");
					break;
				}
				// Both animators' movement flags and the rigidbody's velocities are cleared
				// whatever the form.
				playerCont.humanAnimator.SetBool ("MoveFlg", false);
				playerCont.foxAnimator.SetBool ("MoveFlg", false);
				playerCont.foxAnimator.SetBool ("DashFlg", false);
				playerCont.rigidBody.velocity = Vector3.zero;
				playerCont.rigidBody.angularVelocity = Vector3.zero;

				resultManager.gameObject.SetActive(true);
				resultManager.SetTime(gameScene.stageID, goalTime);

				achieveImage.gameObject.SetActive(true);
				
				SoundManager.PlayBGM("Result");

				ads.Show();

				//カメラ制御をとめる
				playerCont.cameraCont.enabled = false;

				//ゴールフラグをたてる
				goalFlg = true;

			}

			//位置を固定
			playerCont.transform.position = playerGoalPos.position;
			// Pinned to playerGoalPos on every frame the player stays inside, not only the first.
			playerCont.transform.rotation = playerGoalPos.rotation;

		}

		//ゴールしていたら
		if (goalFlg) 
		{
			
			//カメラの座標
			Vector3 lerpPos = goalCameraTrans.position;
			
			//狐獣人形態なら
			if(playerCont.GetForm() == PlayerController.Form.Fox)
			{
				
				//目の高さに合わせる
				lerpPos += Vector3.down * 0.5f;
				
			}
			
			//目標座標に達するまで動く
			playerCont.cameraCont.myCamera.transform.position = Vector3.Lerp (playerCont.cameraCont.myCamera.transform.position, lerpPos, 0.2f);
			
			//目標向きに達するまで回転
			playerCont.cameraCont.myCamera.transform.rotation = Quaternion.Lerp (playerCont.cameraCont.myCamera.transform.rotation, goalCameraTrans.rotation, 0.2f);
		}

		// The dialog title is also the key GetResult looks up below, so both strings must stay
		// identical.
		if (connect.CheckConnectFail ("update_hi_score.php"))
		{
			DialogManager.Show(DialogManager.Mode.Select, "ハイスコア更新通信失敗", "再度通信を試みますか？\n※「いいえ」を選択した場合、\n　サーバーに登録されません。");
		}
		
		if (DialogManager.GetResult ("ハイスコア更新通信失敗") == DialogManager.Result.SelectYes)
		{
			// Retrying resends the same goalTime and rewrites the local best again.
			UpdateHiScore();
		}

	}

	//ゴール(クリア)したかどうか
	public bool CheckGoal()
	{
		return goalFlg;

	}

	void UpdateHiScore()
	{
		Dictionary<string, string> values = new Dictionary<string, string>();
		values.Add("id", string.Empty + SaveManager.LoadID());
		values.Add("stage",  string.Empty + gameScene.stageID);
		// The invariant culture keeps '.' as the decimal point whatever the device locale.
		values.Add("score", goalTime.ToString(CultureInfo.InvariantCulture));
		connect.Request("update_hi_score.php", values);

		// Saved as soon as Request returns, without checking the upload's result.
		SaveManager.SaveBestTime(gameScene.stageID, goalTime);
	}

}
