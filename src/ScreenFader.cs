using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fades the scene's one full-screen Image. It steps per frame, not by scaled time, so a fade
/// started while the game is paused at timeScale 0 still ends.
/// </summary>
public class ScreenFader : MonoBehaviour {

	static ScreenFader instance = null;

	//1フレームの不透明度変化
	const float fadeSpeed = 0.05f;

	Image fadeImage;

	//1:フェードアウト -1:フェードイン 0:停止
	int fadeDir = 0;

	void Awake() {
		instance = this;
		fadeImage = GetComponent<Image>();
	}

	void Update() {
		float alpha = Mathf.Clamp01(fadeImage.color.a + fadeSpeed*fadeDir);
		fadeImage.color = Converter.SetAlpha(Color.black, alpha);
		// A clear screen is not drawn.
		fadeImage.enabled = alpha > 0f;
	}

	//黒から透明へ
	public static void FadeIn() {
		instance.fadeDir = -1;
		instance.fadeImage.color = Color.black;
		instance.fadeImage.enabled = true;
	}

	//透明から黒へ
	public static void FadeOut() {
		instance.fadeDir = 1;
	}

	//完全に見えているか
	public static bool CheckShow() {
		return instance.fadeDir < 0 && instance.fadeImage.color.a <= 0f;
	}

	//完全に隠れたか
	public static bool CheckHide() {
		return instance.fadeDir > 0 && instance.fadeImage.color.a >= 1f;
	}
}
