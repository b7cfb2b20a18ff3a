/*
 * Runs the title screen and the server login that leads out of it. A touch outside the option
 * button sends a data request for the saved ID, or a registration request with the saved name if
 * no ID exists. Update polls both responses each frame. A registration reply stores the new ID and
 * chains into the data request, and valid data is saved before fading to StageSelect. Failures and
 * missing data open dialogs whose answers retry the request or send the player to Register.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class Title : MonoBehaviour {

    public Text     userText;
    public Image    touchText;
    public OptionWindow optionWindow;
    public ConnectManager connect;

    bool    touchPrintFlg = false;
    string  changeScene   = null;

	void Start() {
		ScreenFader.FadeIn();
        userText.text = SaveManager.LoadName();
	}

	void Update() {
        // The hint's alpha moves 0.01 per frame, about 100 frames from clear to opaque and back.
        if(touchPrintFlg) {
            touchText.color = Converter.SetAlpha(Color.white, touchText.color.a +0.01f);
            if(touchText.color.a >= 1.0f) {
                touchPrintFlg = false;
            }
        }
        else {
            touchText.color = Converter.SetAlpha(Color.white, touchText.color.a -0.01f);
            if(touchText.color.a <= 0.0f) {
                touchPrintFlg = true;
            }
        }

        if(!optionWindow.CheckShow() && !DialogManager.CheckShow() && ScreenFader.CheckShow()) {
            // Each ended touch outside the option button in a frame sends its own request.
            foreach(Pointer<Touch> pointer in MultiTapManager.GetTouchPhase(TouchPhase.Ended)) {
                if(!optionWindow.optionButton.CheckMyInPos(pointer.entity.position)) {
					SoundManager.PlaySE("ButtonAction");
                    if(SaveManager.CheckID()) {
                        GetIDDataConnect();
                    }
                    else {
                        RegisterConnect();
                    }
                }
            }
        }

        CSVData getData = connect.GetResponse("get_id_data.php");
        if(getData != null) {
            // A null first cell is handled as missing player data, which opens a notice instead of
            // saving.
            if(getData.GetString(0, 0) != null) {
                SaveManager.SaveAllData(getData);
                changeScene = "StageSelect";
                ScreenFader.FadeOut();
            }
            else {
                DialogManager.Show(DialogManager.Mode.Notice, "データ消失", "サーバにプレイヤー情報がありません\n新しくプレイヤー情報設定のため、\nプレイヤー登録画面に移行します。");
            }
        }
        CSVData registData = connect.GetResponse("regist.php");
        if(registData != null) {
            SaveManager.SaveID(registData.GetInteger(0, 0));
            GetIDDataConnect();
        }
        
        if(connect.CheckConnectFail("get_id_data.php")) {
            DialogManager.Show(DialogManager.Mode.Select, "データ取得通信失敗", "通信に失敗しました。\n再度通信を試みますか？");
        }
        // Results are looked up by the same title string passed to Show, so the two must match
        // exactly.
        if(DialogManager.GetResult("データ取得通信失敗") == DialogManager.Result.SelectYes) {
            GetIDDataConnect();
        }
        
        if(connect.CheckConnectFail("regist.php")) {
            DialogManager.Show(DialogManager.Mode.Select, "ユーザ登録通信失敗", "通信に失敗しました。\n再度通信を試みますか？");
        }
        if(DialogManager.GetResult("ユーザ登録通信失敗") == DialogManager.Result.SelectYes) {
            RegisterConnect();
        }

        if(DialogManager.GetResult("データ消失") == DialogManager.Result.SelectOK) {
            changeScene = "Register";
            ScreenFader.FadeOut();
        }

        // Both fade-outs here set changeScene just before, so it names the scene chosen by the
        // path that faded.
        if(ScreenFader.CheckHide()) {
            SceneManager.LoadScene(changeScene);
        }
    }

    void GetIDDataConnect() {
        Dictionary<string, string> valueList = new Dictionary<string, string>();
        valueList.Add("id", string.Empty+SaveManager.LoadID());
        connect.Request("get_id_data.php", valueList);
    }

    void RegisterConnect() {
        Dictionary<string, string> valueList = new Dictionary<string, string>();
        valueList.Add("name", SaveManager.LoadName());
        connect.Request("regist.php", valueList);
    }
}
