/*
 * Runs an in-game options panel. While the panel is closed, it watches the option button and opens
 * the panel when that button is tapped. While it is open, every frame it pushes the BGM and SE
 * slider values to SoundManager, switches the virtual pad between Fixed and Free, closes on the
 * back button and raises a confirm dialog from the end button. Whenever DialogManager reports a
 * dialog showing, the panel buttons are disabled and the rest of Update is skipped. As a result,
 * dialog results are only read on frames with no dialog open.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionWindow : MonoBehaviour
{
    [SerializeField]
    AspectMode aspectMode = AspectMode.Expand;
    [SerializeField]
    EndButtonMode endButtonMode = EndButtonMode.StageEnd;

    public SimpleButton optionButton = null;

    public Image backImage = null;
    public Image topWindow = null;
    public SimpleButton backButton = null;
    public SimpleButton endButton = null;
    public Slider bgmSlider = null;
    public Slider seSlider = null;
    public SimpleButton fixedButton = null;
    public SimpleButton freeButton = null;
    public Image fixedHiderImage = null;
    public Image freeHiderImage = null;

    public VirtualPadController vpCont = null;
    /// <summary>
    /// Static, so the chosen mode outlives this component and is shared by every OptionWindow.
    /// Start pushes it back into the hider images and pad, and GetVPMode exposes it without an
    /// instance.
    /// </summary>
    static VirtualPadController.Mode vpMode = VirtualPadController.Mode.Fixed;

    enum AspectMode
    {
        //拡張アスペクト比
        Expand,
        //縮小アスペクト比
        Shrink
    }
    enum EndButtonMode
    {
        //ステージ終了
        StageEnd,
        //ゲーム終了
        GameEnd
    }

    // Use this for initialization
    void Start ()
    {
        //アスペクト比縮小時
        if (aspectMode == AspectMode.Shrink)
        {
            // Reparenting under backImage makes the top window appear and hide with the panel. It
            // is then placed at the back image's top edge, rect.yMax in local units.
            topWindow.rectTransform.SetParent(backImage.transform);
            topWindow.rectTransform.localPosition = new Vector3(0f, backImage.rectTransform.rect.yMax, 0f);
        }

        ChangeVPMode(vpMode);
    }
	
	// Update is called once per frame
	void Update ()
    {
        // Buttons are disabled, not hidden, while any dialog is up.
        backButton.SetButtonEnable(!DialogManager.CheckShow());
        endButton.SetButtonEnable(!DialogManager.CheckShow());
        fixedButton.SetButtonEnable(!DialogManager.CheckShow());
        freeButton.SetButtonEnable(!DialogManager.CheckShow());

        if (DialogManager.CheckShow()) return;

        // Opening is only checked while the panel is closed and ScreenFader.CheckShow() is true.
        if (!CheckShow() && !DialogManager.CheckShow() && ScreenFader.CheckShow())
        {
            bool phaseFlg = MultiTapManager.EqualPhase(optionButton.GetMyTouchPhase(), TouchPhase.Ended);
            if (phaseFlg) SoundManager.PlaySE("ButtonEnter");

            // Written on every closed frame, so the panel opens only on the frame the option tap
            // ends; on any other frame it stays inactive.
            backImage.gameObject.SetActive(phaseFlg);

            // The option button stays usable only while the panel is closed.
            optionButton.SetButtonEnable(!backImage.gameObject.activeSelf);
        }

        if (!backImage.gameObject.activeSelf) return;

        //音量設定
        SoundManager.SetVolumeBGM(bgmSlider.value / bgmSlider.maxValue);
        // Dividing by maxValue normalises the slider: a slider running 0 to 10 and set at 5 gives
        // 0.5.
        SoundManager.SetVolumeSE(seSlider.value / seSlider.maxValue);

        // Only the button for the other mode is polled, so tapping the already active mode's
        // button does nothing.
        switch (vpMode)
        {
            case VirtualPadController.Mode.Fixed:
                if (MultiTapManager.EqualPhase(freeButton.GetMyTouchPhase(), TouchPhase.Ended))
                {
                    ChangeVPMode(VirtualPadController.Mode.Free);
                    SoundManager.PlaySE("ButtonEnter");
                }
                break;
            case VirtualPadController.Mode.Free:
                if (MultiTapManager.EqualPhase(fixedButton.GetMyTouchPhase(), TouchPhase.Ended))
                {
                    ChangeVPMode(VirtualPadController.Mode.Fixed);
                    SoundManager.PlaySE("ButtonEnter");
                }
                break;
        }

        if (MultiTapManager.EqualPhase(backButton.GetMyTouchPhase(), TouchPhase.Ended))
        {
            SoundManager.PlaySE("ButtonBack");
            backButton.ResetMyTouchPhase();
            backImage.gameObject.SetActive(false);
        }

        //終了ボタン
        if (MultiTapManager.EqualPhase(endButton.GetMyTouchPhase(), TouchPhase.Ended))
        {
            SoundManager.PlaySE("ButtonEnter");

            // Both cases open a Select dialog. Its outcome is not returned here but polled by
            // title below on later frames.
            switch (endButtonMode)
            {
                //ステージ終了
                case EndButtonMode.StageEnd:
                    DialogManager.Show(DialogManager.Mode.Select, "ステージ終了確認", "現在遊んでいるステージの\nゲームプレイを終了しますか？");
                    break;
                //ゲーム終了
                case EndButtonMode.GameEnd:
                    DialogManager.Show(DialogManager.Mode.Select, "ゲーム終了確認", "ゲームを終了しますか？");
                    break;
            }
        }

        // Yes on the stage-end dialog starts a screen fade; Yes on the game-end dialog quits the
        // application.
        if (DialogManager.GetResult("ステージ終了確認") == DialogManager.Result.SelectYes)
        {
            ScreenFader.FadeOut();
        }
        if (DialogManager.GetResult("ゲーム終了確認") == DialogManager.Result.SelectYes)
        {
            Application.Quit();
        }
    }

    //バーチャルパッドモード変更
    void ChangeVPMode(VirtualPadController.Mode setVPMode)
    {
        // Stores the mode first, so that Update's switch and GetVPMode see it. It then activates
        // the hider image of the mode not selected. The pad itself is switched only if one is
        // assigned, so the mode is still kept without a pad.
        vpMode = setVPMode;

        switch (vpMode)
        {
            case VirtualPadController.Mode.Fixed:
                fixedHiderImage.gameObject.SetActive(false);
                freeHiderImage.gameObject.SetActive(true);
                if(vpCont != null) vpCont.SwitchMode(vpMode);
                break;
            case VirtualPadController.Mode.Free:
                fixedHiderImage.gameObject.SetActive(true);
                freeHiderImage.gameObject.SetActive(false);
                if (vpCont != null) vpCont.SwitchMode(vpMode);
                break;
        }
    }

    //開いた状態か
    public bool CheckShow()
    {
        // Open state is simply whether backImage is active.
        return backImage.gameObject.activeSelf;
    }

    //バーチャルパッドモード取得
    public static VirtualPadController.Mode GetVPMode()
    {
        return vpMode;
    }
}
