/*
 * Drives the result window. SetTime fills in this run's time and the stored best time, and records
 * the stage as cleared. Update handles three buttons: open the ranking for the current stage, fade
 * out, or flag a retry on the game scene and then fade out.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ResultManager : MonoBehaviour {

    public Image windowImage;
    public Text  scoreText;
    public Text  hiScoreText;
    public SimpleButton rankingButton;
    public SimpleButton stageSelectButton;
    public SimpleButton retryButton;

    public GameScene    gameScene;
    public RankingWindow ranking;

	void Update () {
        if(DialogManager.CheckShow()) {
            return;
        }

        if(MultiTapManager.EqualPhase(rankingButton.GetMyTouchPhase(), TouchPhase.Ended)) {
			SoundManager.PlaySE("ButtonEnter");
            ranking.Open(gameScene.stageID, false);
        }

        if(MultiTapManager.EqualPhase(stageSelectButton.GetMyTouchPhase(), TouchPhase.Ended)) {
			SoundManager.PlaySE("ButtonEnter");
            ScreenFader.FadeOut();
        }

        if(MultiTapManager.EqualPhase(retryButton.GetMyTouchPhase(), TouchPhase.Ended)) {
			SoundManager.PlaySE("ButtonEnter");
            gameScene.retryFlg = true;
            ScreenFader.FadeOut();
        }
    }

    public void SetTime(int stageID, float setGoalTime) {
        scoreText.text = Converter.FloatToTimeStr(setGoalTime);
		// The best time is read before the clear state is written, so it shows the record as it
		// stood on entry.
		float bestTime = SaveManager.LoadBestTime(stageID);

        SaveManager.SaveClearState(gameScene.stageID);
        // A negative value is LoadBestTime's marker for no stored record or a stage outside 1 to
        // 4.
        if(bestTime >= 0.0f) {
            hiScoreText.text = Converter.FloatToTimeStr(bestTime);
        }
        else {
            hiScoreText.text = "記録無し";
        }
    }
}
