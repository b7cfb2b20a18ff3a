using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Reads this frame's Input.touches.
/// </summary>
public static class MultiTapManager {

	//指定フェーズのタッチ一覧
	public static List<Pointer<Touch>> GetTouchPhase(TouchPhase phase) {
		List<Pointer<Touch>> result = new List<Pointer<Touch>>();
		foreach(Touch touch in Input.touches) {
			if(touch.phase == phase) {
				result.Add(new Pointer<Touch>(touch));
			}
		}
		return result;
	}

	/// <summary>
	/// That finger's touch; Canceled once the finger is gone.
	/// </summary>
	public static Pointer<Touch> GetTouchFinger(int fingerID) {
		foreach(Touch touch in Input.touches) {
			if(touch.fingerId == fingerID) {
				return new Pointer<Touch>(touch);
			}
		}
		// A finger gone from Input.touches yields a touch holding only its id and Canceled, never
		// null.
		Touch lostTouch = new Touch();
		lostTouch.fingerId = fingerID;
		lostTouch.phase = TouchPhase.Canceled;
		return new Pointer<Touch>(lostTouch);
	}

	//矩形内で指定フェーズの最初の指ID (無ければ-1)
	public static int CheckTouchPhase(TouchPhase phase, Rect rect) {
		// When several fingers are inside, the first in Input.touches wins.
		foreach(Pointer<Touch> pointer in GetTouchPhase(phase)) {
			if(Judge.RectInPosition(rect, pointer.entity.position)) {
				return pointer.entity.fingerId;
			}
		}
		return -1;
	}

	//フェーズ比較 (nullは不一致)
	public static bool EqualPhase(TouchPhase? checkPhase, TouchPhase phase) {
		return checkPhase == phase;
	}
}
