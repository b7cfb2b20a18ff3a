/*
 * A 2 by 2 floor area that calls the player's OnPanel on every frame the player's position lies
 * inside it.
 */
using UnityEngine;

public class RespawnPanel : MonoBehaviour {

    public PlayerController playerCont;

    XZ2DRectCollider rectCollider;

    void Start() {
		rectCollider = gameObject.AddComponent<XZ2DRectCollider>();
		rectCollider.judgeRectSize = new Vector2(2f, 2f);
    }

    void Update() {
		if(rectCollider.JudgeMyInPos(playerCont.transform.position)) {
			playerCont.OnPanel();
        }
    }
}
