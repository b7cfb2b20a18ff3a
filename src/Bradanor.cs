/*
 * Shows a splash that scales and spins with the elapsed time. Once the counter reaches 3 it fades
 * the screen out, and after the fade it loads Title if a player name is saved, otherwise Register.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Bradanor : MonoBehaviour {

    TimeCounter timeCounter;

    void Start() {
        ScreenFader.FadeIn();
        timeCounter = gameObject.AddComponent<TimeCounter>();
        // Lowering the counter by 2 makes the fade-out at 3 come 2 units later.
        timeCounter.deltaTime -= 2.0f;
    }

    void Update () {
        transform.localScale = Vector3.one*Parabola.CalcOver(timeCounter.deltaTime);
        transform.rotation   = Quaternion.Euler(0.0f, 0.0f, Parabola.CalcOver(timeCounter.deltaTime)*360.0f);

        if(timeCounter.deltaTime >= 3.0f) {
            if(ScreenFader.CheckShow()) { ScreenFader.FadeOut(); }
        }

        if(ScreenFader.CheckHide()) {
            if(SaveManager.CheckName()) {
                SceneManager.LoadScene("Scene/Title");
                return;
            }
            SceneManager.LoadScene("Scene/Register");
        }
    }
}
