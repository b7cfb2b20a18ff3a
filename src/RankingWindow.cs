/*
 * Shows a per-stage ranking panel that animates open and closed through a four-state machine. In
 * the Closed state, stage buttons open the panel. In Opening and Closing, openRatio steps by
 * openSpeed each frame and every element is redrawn from it. In Open, the close and challenge
 * buttons are handled. Opening sends a get_ranking.php request and shows the saved name and best
 * time. Update polls for the reply every frame in any state, filling five rows or raising a notice
 * on failure.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class RankingWindow : MonoBehaviour
{
    public float openSpeed = 0.1f;

    public Image backImage = null;
    public Image windowImage = null;
    public StageButton[] stageButton = null;
    public Image[] rollImage = null;
    public SimpleButton clothButton = null;
    public SimpleButton challengeButton = null;
    public Text myName = null;
    public Text myTime = null;
    public Text[] rankerName = null;
    public Text[] rankerTime = null;

    public ConnectManager connect;

    /// <summary>
    /// Cached in Start from the window's sizeDelta; at full open the stage's roll image has slid
    /// left by this much.
    /// </summary>
    float windowWidth = 0f;

    /// <summary>
    /// Open progress from 0 to 1; with openSpeed 0.1 a transition takes 10 frames.
    /// </summary>
    float openRatio = 0f;

    public enum State : byte
    {
        Close,
        Opening,
        Open,
        Closing
    }
    State state = State.Close;


    /// <summary>
    /// A 1-based stage number, so the roll image used is rollImage[selectStage - 1].
    /// </summary>
    int selectStage = 0;

    // Use this for initialization
    void Start ()
    {
        // Set before the first RefreshOpenRatio and CloseEnd, so that their rollImage index is 0
        // rather than -1.
        selectStage = 1;

        windowWidth = windowImage.rectTransform.sizeDelta.x;

        RefreshOpenRatio();

        CloseEnd();
	}
	
	// Update is called once per frame
	void Update ()
    {
		switch(state)
        {
            case State.Close:
                // Button i opens stage i + 1. If several buttons end on one frame the lowest index
                // wins, since Open works only from Close.
                for (int i = 0; i < stageButton.Length; i++)
                {
                    if (stageButton[i].CheckMyTouchEnd())
                    {
                        //音を鳴らす
                        SoundManager.PlaySE("ButtonEnter");

                        Open(i + 1, true);
                    }
                }
                break;
            case State.Open:
                // Inputs wait while a dialog is up.
                if (DialogManager.CheckShow()) break;

                if (MultiTapManager.EqualPhase(clothButton.GetMyTouchPhase(), TouchPhase.Ended))
                {
                    //音を鳴らす
                    SoundManager.PlaySE("ButtonBack");

                    Close();
                }
                //チャレンジボタン
                if (MultiTapManager.EqualPhase(challengeButton.GetMyTouchPhase(), TouchPhase.Ended))
                {
                    //音を鳴らす
                    SoundManager.PlaySE("ButtonAction");

                    // Challenge only starts a screen fade; the state stays Open.
                    ScreenFader.FadeOut();
                }
                break;
            case State.Opening:
                openRatio += openSpeed;
                // OpenEnd clamps the ratio to exactly 1 before the redraw, so the last frame shows
                // the panel fully open.
                if (openRatio >= 1f) OpenEnd();
                RefreshOpenRatio();
                break;
            case State.Closing:
                openRatio -= openSpeed;
                // The ratio dips below 0 before CloseEnd resets it, so the final redraw uses 0.
                if (openRatio < 0f) CloseEnd();
                RefreshOpenRatio();
                break;
        }

        //取得処理
        CSVData csvData = connect.GetResponse("get_ranking.php");

        // Row i holds a name in column 0 and a time in column 1, and a negative time is shown as
        // no record. Five rows are always read, so both text arrays need at least five entries.
        if (csvData != null)
        {
            for (int i = 0; i < 5; i++)
            {
                rankerName[i].text = csvData.GetString(i, 0);//名前
                float time = csvData.GetFloat(i, 1);//プレイ時間
                if (time < 0f)
                {
                    rankerTime[i].text = "記録無し";
                }
                else
                {
                    rankerTime[i].text = Converter.FloatToTimeStr(time);
                }
            }
        }

        if (connect.CheckConnectFail("get_ranking.php"))
        {
            DialogManager.Show(DialogManager.Mode.Notice, "ランキング取得通信失敗通知", "ランキング取得通信に失敗しました\n※ゲームはこのままプレイできます\nただしハイスコアの更新が出来ない\n場合がありますのでご注意ください");
        }
	}

    //オープン状態に合わせて各オブジェクトを処理する
    void RefreshOpenRatio()
    {
        //放物線でイージングする
        backImage.color = Converter.SetAlpha(Color.black, Parabola.CalcOver(openRatio) * 0.5f);
        // Every element uses the same eased value, so they fade and fill together; the backdrop
        // reaches only half black.
        windowImage.fillAmount = Parabola.CalcOver(openRatio);
        windowImage.color = Converter.SetAlpha(Color.white, Parabola.CalcOver(openRatio));
        Vector2 rollPos = rollImage[selectStage - 1].rectTransform.localPosition;
        rollPos.x = -windowWidth * Parabola.CalcOver(openRatio);
        // The roll image's x runs from 0 when closed to -windowWidth when fully open.
        rollImage[selectStage - 1].rectTransform.localPosition = rollPos;
        rollImage[selectStage - 1].color = Converter.SetAlpha(Color.white, Parabola.CalcOver(openRatio));
        clothButton.image.color = Converter.SetAlpha(clothButton.image.color, Parabola.CalcOver(openRatio));
        challengeButton.image.color = Converter.SetAlpha(challengeButton.image.color, Parabola.CalcOver(openRatio));

        Color mainCol = Converter.SetAlpha(Color.black, Parabola.CalcOver(openRatio));

        myName.color = mainCol;
        myTime.color = mainCol;
        for(int i=0; i<5; i++)
        {
            rankerName[i].color = mainCol;
            rankerTime[i].color = mainCol;
        }
    }

    //開く処理
    public void Open(int stageID, bool showChallengeFlg)
    {
        // Ignored unless fully closed, so a tap during an animation does nothing.
        if (state == State.Close) OpenBegin(stageID, showChallengeFlg);
    }

    //閉じる処理
    public void Close()
    {
        if (state == State.Open) CloseBegin();
    }

    //開いた状態かを確認する
    public bool CheckShow()
    {
        return state != State.Close;
    }

    //選択しているステージを取得する
    public int GetSelectStage()
    {
        return selectStage;
    }

    //オープン開始時
    void OpenBegin(int stageID, bool showChallengeFlg)
    {
        Dictionary<string, string> sendData = new Dictionary<string, string>();
        // The stage id is sent as a string under the stage key.
        sendData.Add("stage", "" + stageID);
        connect.Request("get_ranking.php", sendData);

        //自分の記録を反映する
        myName.text = SaveManager.LoadName();
        float time = SaveManager.LoadBestTime(stageID);
        if (time < 0f)
        {
            myTime.text = "記録無し";
        }
        else
        {
            myTime.text = Converter.FloatToTimeStr(time);
        }

        // Updated before the roll image is activated and redrawn, so the new stage's image is the
        // one animated.
        selectStage = stageID;
        state = State.Opening;
        backImage.gameObject.SetActive(true);
        rollImage[selectStage - 1].gameObject.SetActive(true);
        clothButton.SetButtonEnable(true);
        challengeButton.SetButtonEnable(true);
        // The challenge button may be hidden, but it is still enabled.
        challengeButton.gameObject.SetActive(showChallengeFlg);
        RefreshOpenRatio();
    }

    //オープン終了時
    void OpenEnd()
    {
        openRatio = 1f;
        state = State.Open;
    }

    //クローズ開始時
    void CloseBegin()
    {
        state = State.Closing;
    }

    //クローズ終了時
    void CloseEnd()
    {
        openRatio = 0f;
        state = State.Close;
        backImage.gameObject.SetActive(false);
        // Only the current stage's roll image is hidden.
        rollImage[selectStage - 1].gameObject.SetActive(false);
        clothButton.SetButtonEnable(false);
        challengeButton.SetButtonEnable(false);
    }
}
