/*
 * Shows one stage's button in one of three looks, chosen from the highest cleared stage. It
 * reports a released touch on whichever of its two buttons is visible.
 */
using UnityEngine;
using UnityEngine.UI;

public class StageButton : MonoBehaviour {

    public int stageID;
    public SimpleButton openButton;
    public SimpleButton clearButton;
    public Image closeImage;

    private enum State : byte {
        Clear = 0,
        Open,
        Close,
    }

    void Start() {
        // With clear stage 2, stages 1 and 2 show as cleared, stage 3 as open and stage 4 onward
        // as closed. With nothing cleared the value is 0, so only stage 1 is open.
        if(stageID <= SaveManager.LoadClearStage()) {
            SetState(State.Clear);
        }
        else if(stageID == (SaveManager.LoadClearStage()+1)) {
            SetState(State.Open);
        }
        else {
            SetState(State.Close);
        }
    }

    public bool CheckMyTouchEnd() {
        // Stays null when neither button is active, and that null is what goes to EqualPhase.
        TouchPhase? touchPhase = null;
        if(openButton.gameObject.activeSelf) {
            touchPhase = openButton.GetMyTouchPhase();
        }
        else if(clearButton.gameObject.activeSelf) {
            touchPhase = clearButton.GetMyTouchPhase();
        }

        return MultiTapManager.EqualPhase(touchPhase, TouchPhase.Ended);
    }

    void SetState(State setState) {
        switch(setState) {
            case State.Clear:
                openButton.gameObject.SetActive(false);
                openButton.SetButtonEnable(true);
                clearButton.gameObject.SetActive(true);
                closeImage.gameObject.SetActive(false);
                break;
            case State.Open:
                openButton.gameObject.SetActive(true);
                openButton.SetButtonEnable(true);
                clearButton.gameObject.SetActive(false);
                closeImage.gameObject.SetActive(false);
                break;
            case State.Close:
                // The closed look keeps the open button visible but disabled, with the close image
                // shown as well.
                openButton.gameObject.SetActive(true);
                openButton.SetButtonEnable(false);
                clearButton.gameObject.SetActive(false);
                closeImage.gameObject.SetActive(true);
                break;
        }
    }
}
