using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scene's one dialog window. Its result is kept under the dialog's title and read once.
/// </summary>
public class DialogManager : MonoBehaviour {

	public enum Mode : byte {
		Notice,	//OKのみ
		Select,	//はい・いいえ
	}

	public enum Result : byte {
		Null,
		SelectOK,
		SelectYes,
		SelectNo,
	}

	static DialogManager instance = null;

	public Image windowImage;
	public Text titleText;
	public Text messageText;
	public SimpleButton okButton;
	public SimpleButton yesButton;
	public SimpleButton noButton;

	//閉じたダイアログのタイトルと結果
	string resultTitle = null;
	Result result = Result.Null;

	void Awake() {
		instance = this;
		windowImage.gameObject.SetActive(false);
	}

	void Update() {
		if(!CheckShow()) {
			return;
		}
		if(MultiTapManager.EqualPhase(okButton.GetMyTouchPhase(), TouchPhase.Ended)) {
			Close(Result.SelectOK);
		}
		else if(MultiTapManager.EqualPhase(yesButton.GetMyTouchPhase(), TouchPhase.Ended)) {
			Close(Result.SelectYes);
		}
		else if(MultiTapManager.EqualPhase(noButton.GetMyTouchPhase(), TouchPhase.Ended)) {
			Close(Result.SelectNo);
		}
	}

	void Close(Result setResult) {
		resultTitle = titleText.text;
		result = setResult;
		// The buttons are hidden with the window, so their kept phases are cleared.
		okButton.ResetMyTouchPhase();
		yesButton.ResetMyTouchPhase();
		noButton.ResetMyTouchPhase();
		windowImage.gameObject.SetActive(false);
	}

	public static void Show(Mode mode, string title, string message) {
		instance.titleText.text = title;
		instance.messageText.text = message;
		instance.okButton.gameObject.SetActive(mode == Mode.Notice);
		instance.yesButton.gameObject.SetActive(mode == Mode.Select);
		instance.noButton.gameObject.SetActive(mode == Mode.Select);
		instance.windowImage.gameObject.SetActive(true);
	}

	public static bool CheckShow() {
		return instance.windowImage.gameObject.activeSelf;
	}

	/// <summary>
	/// The result of the closed dialog with this title, once; Result.Null otherwise.
	/// </summary>
	public static Result GetResult(string title) {
		if(instance.resultTitle != title) {
			return Result.Null;
		}
		instance.resultTitle = null;
		return instance.result;
	}
}
