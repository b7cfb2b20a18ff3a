/*
 * Lets a new player pick a name. It wipes all saved preferences and loads a blocked-word list,
 * then waits for a button release. An empty name gets a fixed default, and a listed name is
 * rejected with a notice; any other name is saved and the screen fades to Title.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Register : MonoBehaviour {
	public InputField inputField;
	public SimpleButton registerButton;

	CSVData spamWords;

	void Start() {
		SaveManager.AllDelete();
		ScreenFader.FadeIn();
		spamWords = new CSVData();
		spamWords.LoadCSVString("SpamWords");
	}

	void Update() {
		if(ScreenFader.CheckHide()) {
			SceneManager.LoadScene("Scene/Title");
		}

		// While a dialog is open, the button is ignored.
		if(DialogManager.CheckShow()) {
			return;
		}

		if(MultiTapManager.EqualPhase(registerButton.GetMyTouchPhase(), TouchPhase.Ended)) {
			SoundManager.PlaySE("ButtonEnter");

			if(inputField.text == string.Empty) {
				inputField.text = "妖狐ちゃん";
			}
			if(spamWords.SearchColumnString(0, inputField.text) >= 0) {
                DialogManager.Show(DialogManager.Mode.Notice,
                                   "入力名エラー！",
                                   "入力された名前「"+inputField.text+"」は、\n使用できません。\n別の名前を試してください。");
				return;
			}
            SaveManager.SaveName(inputField.text);

			ScreenFader.FadeOut();
		}
	}
}
