using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The finger that begins on the image's rectangle owns the button until it lifts. The phase is
/// kept between Updates, so a button hidden mid-touch keeps it until ResetMyTouchPhase.
/// </summary>
public class SimpleButton : MonoBehaviour {

	public Image image;

	bool enableFlg = true;

	//所有している指ID (-1は無し)
	int touchingFingerID = -1;

	TouchPhase? myTouchPhase = null;

	void Update() {
		if(!enableFlg) {
			ResetMyTouchPhase();
			return;
		}

		if(touchingFingerID == -1) {
			myTouchPhase = null;
			foreach(Pointer<Touch> pointer in MultiTapManager.GetTouchPhase(TouchPhase.Began)) {
				if(CheckMyInPos(pointer.entity.position)) {
					touchingFingerID = pointer.entity.fingerId;
					break;
				}
			}
			if(touchingFingerID == -1) { return; }
		}

		Touch touch = MultiTapManager.GetTouchFinger(touchingFingerID).entity;
		myTouchPhase = touch.phase;
		// A finger lifted outside the image counts as Canceled, not as a press.
		if(myTouchPhase == TouchPhase.Ended && !CheckMyInPos(touch.position)) {
			myTouchPhase = TouchPhase.Canceled;
		}
		// Ended is reported once; the finger is released with it.
		if(myTouchPhase == TouchPhase.Ended || myTouchPhase == TouchPhase.Canceled) {
			touchingFingerID = -1;
		}
	}

	//タッチ状態 (無効時はnull)
	public TouchPhase? GetMyTouchPhase() {
		return enableFlg ? myTouchPhase : null;
	}

	public void ResetMyTouchPhase() {
		touchingFingerID = -1;
		myTouchPhase = null;
	}

	public void SetButtonEnable(bool setEnable) {
		enableFlg = setEnable;
	}

	//画像の矩形内か
	public bool CheckMyInPos(Vector2 pos) {
		RectTransform tf = image.rectTransform;
		Rect rect = tf.rect;
		Vector2 center = tf.position;
		rect.xMin += center.x;
		rect.xMax += center.x;
		rect.yMin += center.y;
		rect.yMax += center.y;
		return Judge.RectInPosition(rect, pos);
	}
}
