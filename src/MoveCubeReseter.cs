/*
 * Records each child's world position at Start. On Reset it teleports every child back, with a
 * sound and a particle burst at both ends of each move.
 */
using UnityEngine;
using System.Collections.Generic;

//動く床の子オブジェクトを元の位置に戻す為のスクリプト
public class MoveCubeReseter : MonoBehaviour {
	
	//子オブジェクトの変換情報を格納する為の配列(位置情報とクォータニオンは前のフレームを保持する為、別の場所に格納)
	private List<Transform> childTransList = null;
	
	//子オブジェクトの初期位置
	private List<Vector3> initPosList = null;	
	
	//転送エフェクト
	public FadeParticle transParticle = null;




	// Use this for initialization
	void Start () 
	{
		//回収結果格納場所の確保
		childTransList = new List<Transform>();
		// The lists stay index-aligned; children added later are not tracked, and Reset before
		// Start finds them null.
		initPosList = new List<Vector3>();

		//ジャスト回数
		for(int i = 0; i < transform.childCount; i++)
		{
			//変換情報格納
			Transform node = transform.GetChild(i);
			childTransList.Add(node);
			initPosList.Add(node.position);
		}
	}
	
	
	
	//子オブジェクトを初期位置に戻す
	public void Reset()
	{

		//アクション
		SoundManager.PlaySE ("Bomb");

		// Only position is restored; rotation is left as it is.
		for(int i = 0; i < childTransList.Count; i++)
		{
			//エフェクト
			transParticle.Play(childTransList[i].position, 3f);

			//現在の位置を初期位置に移動させる
			childTransList[i].position = initPosList[i];
			
			//エフェクト
			transParticle.Play(childTransList[i].position, 3f);
		}
	}
}
