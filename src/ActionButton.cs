/*
 * Shows one context action button at a time and swaps between them with a close-then-open
 * animation. It also shows only the transformation button that matches the player's current form.
 * Other code requests a button with SelectShowButton, gates input with SetContEnable, and polls
 * touches through GetActionButtonPhase and the two CheckTrans methods. The tree image's angle
 * follows showRatio on every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class ActionButton : MonoBehaviour {

	//ボタン種別
	public enum ID
	{
		Null = -1,
		Push,
		Have,
		Put,
		Open,
		Dash,
	}



	//[Editor Only]

	//レバー表記ボタン 表示スピード
	[SerializeField]private float showSpeed;

	//プレイヤー制御スクリプト参照
	public PlayerController playerCont = null;

	//下から生えてくる木
	public Image treeImage = null;

	//アクションの種類に応じたボタン一覧
	public SimpleButton[] actionButtonList;

	//狐変身ボタン
	public SimpleButton transFoxButton;

	//人間変身ボタン
	public SimpleButton transHumanButton;



	//[Property Only]

	//現在選択しているボタン
	private ID nowButtonID = ID.Null;

	//次に選択すべきボタン
	private ID nextButtonID = ID.Null;

	//現在の状態Ratio (木の角度　及び　現在の表示スピード比)
	private float showRatio = 0f;

	//操作可否フラグ
	private bool contEnableFlg = false;


	void Start()
	{
		nowButtonID = ID.Null;
		nextButtonID = ID.Null;

		//全ての[ActionButton]を[非表示化]
		for(int i = 0; i < actionButtonList.Length; i++)
		{
			// All action buttons start hidden, and only ChangeButton activates one, so none shows
			// until a non-Null ID is requested while control is enabled.
			actionButtonList [i].gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// Each frame first refreshes the transformation buttons from the form, then runs the close
	/// step and then the open step, but only while control is enabled. In the frame that swaps
	/// buttons at ratio 0, the new button therefore already starts opening. Example with showSpeed
	/// 0.25 switching Push to Have: the ratio goes 1, 0.75, 0.5, 0.25, 0, and the fifth frame
	/// (−0.25) swaps buttons; four more frames bring it back to exactly 1. While control is
	/// disabled the ratio freezes.
	/// </summary>
	void Update()
	{

		//プレイヤー形態に応じた制御を実施
		switch (playerCont.GetForm ()) 
		{
		//人間形態
		case PlayerController.Form.Human:
			
			//人狐変身出来るように
			transFoxButton.SetButtonEnable (true);
			// Update rewrites the transformation buttons' enable state from the form every frame,
			// so a value set by SetContEnable lasts only until the next Update.
			transFoxButton.gameObject.SetActive (true);

			//狐人変身出来ないように
			transHumanButton.SetButtonEnable (false);
			transHumanButton.gameObject.SetActive (false);

			break;
			
		//狐形態
		case PlayerController.Form.Fox:
			
			//人狐変身出来ないように
			transFoxButton.SetButtonEnable (false);
			transFoxButton.gameObject.SetActive (false);

			//狐人変身出来るように
			transHumanButton.SetButtonEnable (true);
			transHumanButton.gameObject.SetActive (true);

			break;

		}

		//操作可能なら
		if (contEnableFlg) {

			//現在開いてるボタンが対象のボタンと異なっていたら閉じる処理
			if (nowButtonID != nextButtonID || nowButtonID == ID.Null) {

				//開く割合から速度分を引く
				showRatio -= showSpeed;

				//開く割合が0以下に
				if (showRatio < 0f) {

					//開く割合を0に固定
					showRatio = 0f;

					//選ぶボタンを変更
					ChangeButton();

				}
			}
			
		}

		//操作可能なら
		if (contEnableFlg) {
			
			//閉じてたら開く処理
			if (nowButtonID == nextButtonID && showRatio < 1f && nowButtonID != ID.Null) {
				
				//開く割合に速度分を足す
				showRatio += showSpeed;
				
				//開く割合が1以上に
				if (showRatio > 1f) {
					
					//開く割合を1に固定
					showRatio = 1f;
					
				}
			}
			
		}

		//木の角度を回転させる
		treeImage.transform.rotation = Quaternion.Euler (0f, 0f, Parabola.CalcLower (showRatio) * 60f);
	}




	//狐に変身
	public bool CheckTransFox()
	{
		// True only when MultiTapManager.EqualPhase matches the fox button's touch phase to Ended,
		// so the change fires on release.
		return MultiTapManager.EqualPhase(transFoxButton.GetMyTouchPhase(), TouchPhase.Ended);
	}

	//人に変身
	public bool CheckTransHuman()
	{
		return MultiTapManager.EqualPhase(transHumanButton.GetMyTouchPhase(), TouchPhase.Ended);
	}

	//選択すべきボタンをセット
	public void SelectShowButton(ID selectID)
	{

		// Only records the request; Update hides and shows buttons once the current one has
		// closed.
		nextButtonID = selectID;
	}

	//対象ボタンの[タッチ状態]を取得
	public TouchPhase? GetActionButtonPhase(ID checkID)
	{

		//ボタンが[Null]の場合は[Null]を返す
		if (checkID == ID.Null) {
			// Null has no entry in actionButtonList.
			return null;
		}

		// The enum value is used as the list index, so the list must hold Push, Have, Put, Open
		// and Dash at indices 0 to 4.
		return actionButtonList [(int)checkID].GetMyTouchPhase ();
	}

	//操作可否をセット
	public void SetContEnable(bool setEnable)
	{
		
		//各ボタンの状態を統一化
		for(int a = 0; a < actionButtonList.Length; a++)
		{
			actionButtonList[a].SetButtonEnable (setEnable);
		}

		//狐に化けるボタン も設定
		transFoxButton.SetButtonEnable (setEnable);
		transHumanButton.SetButtonEnable (setEnable);

		//操作可否フラグをセット
		this.contEnableFlg = setEnable;
	}

	//選ぶボタンを変更
	private void ChangeButton()
	{

		//特定の操作ボタンを指定
		if (nowButtonID != ID.Null) {
			// A Null on either side skips that step, so switching to Null leaves no action button
			// visible.
			actionButtonList [(int)nowButtonID].gameObject.SetActive (false);
		}
		if (nextButtonID != ID.Null) {
			actionButtonList [(int)nextButtonID].gameObject.SetActive (true);
		}

		//ボタンIDを更新
		nowButtonID = nextButtonID;
	}
}
