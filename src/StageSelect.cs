/*
 * Runs the stage select screen. A background effect loops continuously. A back button works only
 * while no ranking window is open and the screen is fully shown. Once the fade-out ends, the scene
 * changes to Title after back, or otherwise to the stage chosen in the ranking window.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class StageSelect : MonoBehaviour {

    public Image    shineImage;
    public Image[]  cloudImage;
    public RankingWindow rankingWindow;
    public SimpleButton backButton;

    bool effectFlg   = false;
    bool backSceneFlg = false;

    void Start() {
        ScreenFader.FadeIn();
    }

    void Update () {
        // The shine shrinks 0.4% per frame while the clouds drift left, until its scale falls to
        // 1.8. It then grows 0.4% per frame with clouds drifting right until 2.4, so both swing
        // back and forth. The steps are per frame, not per second.
        if(effectFlg){
            RectTransform tf = shineImage.rectTransform;
            tf.localScale = tf.localScale*0.996f;
            for(int i=0; i<cloudImage.Length; ++i) {
                RectTransform cTf = cloudImage[i].rectTransform;
                cTf.position = cTf.position+Vector3.left*0.4f;
            }

            if(shineImage.rectTransform.localScale.x <= 1.8f) {
                effectFlg = false;
            }
        }
        else {
            RectTransform tf = shineImage.rectTransform;
            tf.localScale = tf.localScale*1.004f;
            for(int i=0; i<cloudImage.Length; ++i) {
                RectTransform cTf = cloudImage[i].rectTransform;
                cTf.position = cTf.position+Vector3.right*0.4f;
            }
            if(shineImage.rectTransform.localScale.x >= 2.4f) {
                effectFlg = true;
            }
        }

        if(!rankingWindow.CheckShow() && ScreenFader.CheckShow()) {
            backButton.SetButtonEnable(true);
            if(MultiTapManager.EqualPhase(backButton.GetMyTouchPhase(), TouchPhase.Ended)) {
				SoundManager.PlaySE("ButtonBack");
                backSceneFlg = true;
                ScreenFader.FadeOut();
			}
        }
        else {
            backButton.SetButtonEnable(false);
        }

        if(ScreenFader.CheckHide()) {
            if(backSceneFlg) {
                SceneManager.LoadScene("Title");
            }
            else {
                SceneManager.LoadScene(
                    "Stage"+rankingWindow.GetSelectStage());
            }
        }
    }
}
