/*
 * Runs one stage: a lead-in countdown, a timer, pausing through the option window, jewel counting,
 * and loading the next scene once the screen fader reports the screen hidden. deltaTime is the
 * single clock. It is negative during the lead-in and counts race time after zero, and GoalManager
 * reads it as the clear time.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

//ゲームシーンの進行制御
public class GameScene : MonoBehaviour {

	//ステージ番号
	public int stageID;

	//タイマー
	public Text timeText;

	//ゲーム開始からの経過時間を描画した時間
	public float deltaTime;

	//前フレーム時のカウント数
	public int saveCount;

	//カウント表示するための画像
	public Image[] countImage;

	//制御しているプレイヤー
	public PlayerController playerCont;

	//ポーズ画面
	public OptionWindow optionWindow;

	//ゲーム中に表示するCanvas
	public Canvas uiCanvas;

	//ゴールマネージャー
	public GoalManager goalManager;

	//リトライフラグ
	public bool retryFlg;


	//所持しているジュエルの個数
	private int haveJewelNum;

	//制御しているジュエル
	public JewelController[] jeweContlList;
	
	//配置されているジュエルの個数
	private int jewelNum = 4;



	/// <summary>
	/// Starting at −5 leaves one blank second, then four counting seconds. In that span count is
	/// −deltaTime truncated: at −2.25 image 2 shows with changeRatio 0.25. Image 0 covers the last
	/// second, and after zero its alpha drops 0.1 per frame.
	/// </summary>
	void Start()
	{

		//シーン移行時点で見える状態
		ScreenFader.FadeIn ();

		//ゲームスタートまでの待機時間
		deltaTime = -5f;

		//最初は１つも持っていない
		haveJewelNum = 0;
	}


	/// <summary>
	/// Time scale is set first, so while paused the scaled Time.deltaTime is 0 and countdown and
	/// timer both stop. Player control runs only after the countdown, before the goal and outside
	/// pause; otherwise it is disabled each frame. The jewel count is rebuilt every frame over the
	/// first four entries of jeweContlList, so that array needs at least four elements.
	/// </summary>
	void Update()
	{

		//ポーズ画面が出現中かどうか
		if (optionWindow.CheckShow ()) 
		{

			//ポーズ画面が出現中は時間を停止
			Time.timeScale = 0f;

		}
		else
		{

			//ポーズ画面が出現していないなら時間動作中
			Time.timeScale = 1f;

		}


		//ゲーム開始からの経過時間を計測
		deltaTime += Time.deltaTime;
		

		//カウントダウンの描画処理
		UpdateCountDown ();
		
		//カウントダウン時間が経過していて、ゴールしていないかどうか
		if (deltaTime >= 0f  && goalManager.CheckGoal() == false) 
		{

			//タイマーにフォーマットされた時間情報を渡す
			timeText.text = Converter.FloatToTimeStr(deltaTime);
			
			//ポーズ画面中ではない
			if (optionWindow.CheckShow () == false) 
			{
				//操作可能
				playerCont.Control ();
			}
			else
			{
				//操作不能
				playerCont.SetContEnable(false);
			}

			

		} else {

			//終了したなら操作不能
			playerCont.SetContEnable (false);

		}

		//ゴールしたなら
		if (goalManager.CheckGoal ()) 
		{
			
			//UIキャンバスを非アクティブに
			uiCanvas.gameObject.SetActive (false);
			
		}


		//画面が見えない状態になったら
		if (ScreenFader.CheckHide ()) 
		{

			//リトライフラグがたってるなら
			if (retryFlg)
			{

				//自ステージを再び開く
				SceneManager.LoadScene ("Stage" + stageID);

			}
			else
			{

				//ステージ一覧画面に戻る
				SceneManager.LoadScene ("StageSelect");
			}

		}


		//所持しているジュエル数を０に
		haveJewelNum = 0;

		//ジュエルの総数分
		for(int a = 0; a < jewelNum; a++)
		{

			//そのジュエルを持っていたら
			if(jeweContlList[a].CheckGet())
			{

				//所持数にプラス
				haveJewelNum++;

			}
		}

	}

	//カウントダウンの描画処理
	private void UpdateCountDown()
	{

		//非表示
		if (deltaTime <= -4f) 
		{

			//カウント画像を透明化
			for (int i = 0; i < countImage.Length; i++) {
				// Covers the first second of the lead-in.
				countImage [i].enabled = false;
			}


		} 
		//カウント中
		else if (deltaTime < 0f) 
		{

			//いまのカウント数を代入
			int count = (int)(-deltaTime);

			//前フレームからカウント数が変化したなら
			if (count != saveCount) 
			{

				//特殊音声(GO)
				if (count == 0) 
				{

					//GO
					SoundManager.PlaySE ("ButtonAction");
				}
				//通常音声(321)
				else
				{

					//321
					SoundManager.PlaySE ("ButtonEnter");
				}

			}

			//カウント数を保存
			saveCount = count;

			//アクション
			for (int i = 0; i < countImage.Length; i++) 
			{

				//今のカウント用のフラグは表示
				countImage[i].enabled = (i == count);

				//表示している画像に効果
				if (countImage[i].enabled) 
				{

					//大きさと角度を徐々に左右
					float changeRatio = (-deltaTime) - count;

					//回転
					countImage[i].transform.rotation = Quaternion.Euler (0f, 0f, Parabola.CalcUpper(changeRatio) * 360f);

					//大きさ変更
					countImage[i].transform.localScale = Vector3.one * Parabola.CalcGlider (changeRatio);

				}
			}

		} 
		//終了時(Goの表示が徐々に消える)
		else if (countImage [0].color.a > 0f) 
		{
			
			//不透明度を徐々に下げる
			countImage[0].color = Converter.SetAlpha (countImage [0].color, countImage [0].color.a - 0.1f);
		}	
		
	}


	//ジュエルが全部そろっているかどうか
	public bool CheckAllGet()
	{

		//ジュエル配置数と所持数が等しい所以全部集まってる
		return jewelNum == haveJewelNum;

	}

}
