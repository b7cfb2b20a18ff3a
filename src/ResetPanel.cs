/*
 * A 2 by 2 floor area that calls the player's OnPanel every frame the player is inside it, and
 * resets the move cubes once per entry.
 */
using UnityEngine;

public class ResetPanel : MonoBehaviour {

    public PlayerController playerCont;
    public MoveCubeReseter moveCubeReseter;

    XZ2DRectCollider rectCollider;

    bool saveOnFlg = false;

	void Start () {
		rectCollider = gameObject.AddComponent<XZ2DRectCollider>();
		rectCollider.judgeRectSize = new Vector2(2f, 2f);
	}

	void Update () {
		if(rectCollider.JudgeMyInPos(playerCont.transform.position)) {
			if(!saveOnFlg) {
				moveCubeReseter.Reset();
			}
			playerCont.OnPanel();
			saveOnFlg = true;
        }
        else {
			saveOnFlg = false;
		}
	}
}
