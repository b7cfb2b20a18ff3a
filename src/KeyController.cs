/*
 * Moves one key through three states: on its start base, carried, and set on the destination base,
 * which opens the door. The player side calls the CheckCan methods to choose an action and
 * HaveKey, PutKey or OpenKey to perform it. Each perform method rechecks its condition and does
 * nothing on failure. Bases are tested with rectangle colliders. Putting the key down returns it
 * to the start, and no method leaves DestSet.
 */
using UnityEngine;

//鍵制御クラス
public class KeyController : MonoBehaviour {

	//鍵状態
	private enum State : byte
	{
		InitSet,	//初期化状態にセットされている
		Carry,		//持ち運んでいる
		DestSet		//目的地にセットされている
	}

	//基本初期化状態
	public XZ2DRectCollider initKeyBase = null;

	//もってかなあかん
	public XZ2DRectCollider destKeyBase = null;

	//ドアのAnimator
	public Animator doorAnimator = null;


	//鍵の状態
	private State state = State.InitSet;




	/// <summary>
	/// Parks the key on initKeyBase whatever its scene placement.
	/// </summary>
	void Start()
	{
		//位置初期化
		Reset ();
	}

	//鍵を持つことができるか？
	public bool CheckCanHave(PlayerController playerCont)
	{
		//初期化状態にセットされている && プレイヤーと特定円の判定が成り立っている
		return (state == State.InitSet && initKeyBase.JudgeMyInPos(playerCont.transform.position));
	}

	//鍵を置くことができるか？
	public bool CheckCanPut()
	{
		//持ち運んでいる
		return (state == State.Carry);
	}

	//鍵を開けることができるか？
	public bool CheckCanOpen(PlayerController playerCont)
	{

		//持ち運んでいる && プレイヤーと特定円の判定が成り立っている
		return (state == State.Carry && destKeyBase.JudgeMyInPos(playerCont.transform.position));
	}

	//鍵を持つ命令
	public void HaveKey(PlayerController playerCont)
	{
		//持つことができるか？
		if (CheckCanHave (playerCont)) 
		{
			//チャリン音
			SoundManager.PlaySE ("KeyGet");

			//プレイヤーの位置を取得する為に親変更
			transform.SetParent (playerCont.haveKeyTrans);

			//シリアライズされた位置と角度に固定
			transform.localPosition = Vector3.zero;
			// Zero local pose, so the carried pose comes entirely from haveKeyTrans.
			transform.localEulerAngles = Vector3.zero;

			//盾を持つアニメーション
			playerCont.humanAnimator.SetBool ("CarryFlg", true);

			//Action状態を持ち運んでいる状態に
			playerCont.SetAction (PlayerController.Action.Carry);

			//持ち運んでいる状態に
			state = State.Carry;
		}

	}

	//鍵を置く命令
	public void PutKey(PlayerController playerCont)
	{
		//置くことができるか？
		if (CheckCanPut ()) 
		{
			//バリーン音
			SoundManager.PlaySE ("KeyBreak");

			//元の位置にもどす
			Reset();

			//盾を持つアニメーション
			playerCont.humanAnimator.SetBool ("CarryFlg", false);

			//Action状態を通常状態に
			playerCont.SetAction (PlayerController.Action.Normal);
		}
	}

	//鍵を開ける命令
	public void OpenKey(PlayerController playerCont)
	{
		//開けることができるか？
		if (CheckCanOpen (playerCont)) 
		{
			//チャリン音
			SoundManager.PlaySE ("KeyOpen");
			SoundManager.PlaySE ("DoorOpen");

			//目的地の台座に親変更
			transform.SetParent (destKeyBase.transform);

			//シリアライズされた位置と角度に固定
			transform.localPosition = Vector3.up * 0.5f;
			// Parented 0.5 above destKeyBase, where it stays for good.
			transform.localEulerAngles = Vector3.up * 0.5f;

			//盾を持つアニメーション
			playerCont.humanAnimator.SetBool ("CarryFlg", false);

			//Action状態を通常状態に
			playerCont.SetAction (PlayerController.Action.Normal);

			//目的地にセットされている状態に
			state = State.DestSet;

			//ドア 開ける
			doorAnimator.SetBool ("OpenFlg", true);
		}
	}

	//位置を元に戻す関数
	private void Reset()
	{

		//初期位置の台座に親変更
		transform.SetParent (initKeyBase.transform);
		
		//シリアライズされた位置と角度に固定
		transform.localPosition = Vector3.up * 0.5f;
		// PutKey also ends here, so a dropped key reappears on its start base in InitSet.
		transform.localEulerAngles = Vector3.up * 0.5f;
		
		//初期化状態にセットされている状態に
		state = State.InitSet;
	}

}
