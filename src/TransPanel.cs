/*
 * Builds a grid of floor panels from one template. While the player stands on the grid, it forces
 * the player into a set form and calls OnPanel each frame.
 */
using UnityEngine;

public class TransPanel : MonoBehaviour {

    public PlayerController playerCont;
    public GameObject       beginPanelGO;
    public PlayerController.Form forceForm;
    public Position   panelNum;

    XZ2DRectCollider rectCollider;

    bool saveOnFlg = false;

	void Start () {
        if(panelNum.x < 1) { panelNum.x = 1; }
        if(panelNum.y < 1) { panelNum.y = 1; }

        // Offsetting the template and stepping copies 2 apart centres the grid. For 3 by 2 panels
        // the template sits at (-2, 0, -1), copies cover x -2 to 2 and z -1 to 1, and the collider
        // is 6 by 4.
        beginPanelGO.transform.localPosition = new Vector3(-(panelNum.x-1), 0.0f, -(panelNum.y-1));
        Vector3 movePos = new Vector3();
        for(int i=0; i<panelNum.y; ++i) {
            for(int j=0; j<panelNum.x; ++j) {
                GameObject objGO = Instantiate(beginPanelGO);
                movePos.x = j*2;
                movePos.z = i*2;
                objGO.transform.position = beginPanelGO.transform.position+movePos;
                objGO.transform.SetParent(transform);
            }
        }

		rectCollider = gameObject.AddComponent<XZ2DRectCollider>();
		rectCollider.judgeRectSize = new Vector2(panelNum.x*2, panelNum.y*2);
	}

	void Update () {
        if(rectCollider.JudgeMyInPos(playerCont.transform.position)) {
			playerCont.ForceTrans(forceForm);
			playerCont.OnPanel();
        }
	}
}
