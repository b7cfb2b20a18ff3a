/*
 * Runs an on-screen analog stick driven by one tracked finger. Fixed mode draws the pad at a set
 * screen position. Free mode keeps it hidden until a touch begins inside a judge rectangle, then
 * shows it there. ContBeginCheck claims a finger and ContUpdate moves the knob with it, releasing
 * it on end. The getters turn the knob offset into an angle, a ratio and a vector.
 */
using UnityEngine;
using UnityEngine.UI;

public class VirtualPadController : MonoBehaviour {

    public enum Mode : byte {
        Fixed = 0,
        Free,
    }

    public Image    baseImage;
    public Image    knobImage;

    Mode            mode;
    /// <summary>
    /// Pad radius in pixels, half the base texture's width; it bounds the knob and scales
    /// GetKnobRatio.
    /// </summary>
    float           vpRad;
    Rect            freeModeJudgeRect;

    public Vector2  fixedModeUVPos;
    public Vector2  freeModeJudgeRectUVPosLD;
    public Vector2  freeModeJudgeRectUVPosRU;

    /// <summary>
    /// -1 means no finger is tracked.
    /// </summary>
    int             touchingFingerID = -1;

	bool            contEnableFlg;

	void Start() {
		SwitchMode(OptionWindow.GetVPMode());
		vpRad = baseImage.sprite.texture.width*0.5f;

		contEnableFlg = true;
    }

	void Update() {
		if(contEnableFlg) {
			ContBeginCheck();
			ContUpdate();
		}
		else {
			SetReset();
		}
    }

    void ContBeginCheck() {
        if(touchingFingerID != -1) {
            return;
        }

        // If several touches begin in one frame and qualify, the last one checked is kept.
        foreach(Pointer<Touch> pointer in MultiTapManager.GetTouchPhase(TouchPhase.Began)) {
            switch(mode) {
                case Mode.Fixed:
                    if(Judge.CircleInPosition(transform.position, vpRad, pointer.entity.position)) {
                        touchingFingerID = pointer.entity.fingerId;
                    }
                    break;
                case Mode.Free:
                    if(Judge.RectInPosition(freeModeJudgeRect, pointer.entity.position)) {
                        SetDrawFlg(true);
                        transform.position = pointer.entity.position;
                        touchingFingerID = pointer.entity.fingerId;
                    }
                    break;
            }
        }
    }

    void ContUpdate() {
        if(touchingFingerID == -1) {
            return;
        }

        Pointer<Touch> touchFinger = MultiTapManager.GetTouchFinger(touchingFingerID);
        // Stationary touches match no case, so the knob stays where it was.
        switch(touchFinger.entity.phase) {
            case TouchPhase.Began:
            case TouchPhase.Moved:
                Vector2 vpPos   = transform.position;
                Vector2 touchPos = touchFinger.entity.position;
                if(Judge.CircleInPosition(vpPos, vpRad, touchPos)) {
                    knobImage.transform.position = touchPos;
                }
                else {
                    // Outside the pad the knob is pinned to the rim along the touch direction.
                    knobImage.transform.localPosition = (touchPos-vpPos).normalized*vpRad;
                }
                break;
            case TouchPhase.Ended:
            case TouchPhase.Canceled:
                if(mode == Mode.Free) { SetDrawFlg(false); }
                knobImage.transform.localPosition = Vector2.zero;
                touchingFingerID = -1;
                break;
        }
    }

    void SetDrawFlg(bool setFlg) {
        baseImage.enabled = setFlg;
        knobImage.enabled = setFlg;
    }

    public bool CheckKnobCont() {
        Vector2 knobPos = knobImage.transform.localPosition;
        return knobPos != Vector2.zero;
    }

    public float GetKnobAngle() {
        Vector2 knobPos = knobImage.transform.localPosition;
        if(knobPos == Vector2.zero) {
            return 0.0f;
        }
        // Degrees from straight up, positive to the right: knob (1, 0) gives 90, (-1, 0) gives -90
        // and (0, -1) gives 180.
        float tmpAngle = Vector2.Angle(Vector2.up, knobPos);
        return knobPos.x > 0.0f ? tmpAngle : -tmpAngle;
    }

    public float GetKnobRatio() {
        Vector2 knobPos = knobImage.transform.localPosition;
        return Vector2.Distance(Vector2.zero, knobPos)/vpRad;
    }

    public Vector2 GetKnobVector() {
        // Direction times ratio, so a knob halfway to the rim gives a vector of length 0.5.
        return knobImage.transform.localPosition.normalized*GetKnobRatio();
    }

    public void SwitchMode(Mode setMode) {
        mode = setMode;
        switch(mode) {
            case Mode.Fixed:
                SetDrawFlg(true);
                Vector2 pos;
                // Fractions of the screen size: (0.2, 0.25) on 1920 by 1080 puts the pad at (384,
                // 270).
                pos.x = Screen.width*fixedModeUVPos.x;
                pos.y = Screen.height*fixedModeUVPos.y;
                transform.position = pos;
                break;
            case Mode.Free:
                SetDrawFlg(false);
                freeModeJudgeRect.xMin = Screen.width*freeModeJudgeRectUVPosLD.x;
                freeModeJudgeRect.yMin = Screen.height*freeModeJudgeRectUVPosLD.y;
                freeModeJudgeRect.xMax = Screen.width*freeModeJudgeRectUVPosRU.x;
                freeModeJudgeRect.yMax = Screen.height*freeModeJudgeRectUVPosRU.y;
                break;
        }
    }

    public Mode GetMode() {
        return mode;
    }

    /// <summary>
    /// Called every frame while control is disabled, so the knob stays centred and any held finger
    /// is dropped.
    /// </summary>
    public void SetReset() {
        if(mode == Mode.Free) { SetDrawFlg(false); }
        knobImage.transform.localPosition = Vector2.zero;
        touchingFingerID = -1;
    }

	public void SetContEnable(bool setEnable) {
		contEnableFlg = setEnable;
	}
}
