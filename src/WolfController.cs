/*
 * Moves a wolf around a loop of waypoints, turning toward each before walking to it. It lunges at
 * the player when the player enters its trigger in Human form with a clear line of sight. Update
 * runs either the attack, which follows the Attack animation state, or the turn-and-walk patrol.
 * The end of an attack resumes the patrol by turning toward the current waypoint.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public enum Direction {
    Null    = -1,
    Front   = 0,
    Right,
    Back,
    Left,
}

public class WolfController : MonoBehaviour {

    public float          moveSpeed;
    public Animator       wolfAnimator;
    public Vector3[]      movePointList;

    public FadeParticle   damageParticle;
    public PlayerController playerCont;

    Quaternion    saveRot;
    Quaternion    destRot;

    int     destPosID;
    bool    rotFlg     = false;
    float   rotRatio;

    bool    attackFlg  = false;
    bool    attackBeginFlg = false;
    bool    attackHitFlg   = false;
    Vector3 foundWolfPos;
    Vector3 foundPlayerPos;

    void Start() {
        if(movePointList.Length <= 0) {
            destPosID = -1;
        }
        else {
            wolfAnimator.SetBool("MoveFlg", true);
            StartRotate();
        }
    }

    void Update() {
        // An empty waypoint list sets destPosID to -1 and leaves the wolf idle; it also stands
        // still while time is paused.
        if(destPosID<0 || Time.timeScale==0.0f) { return; }

        if(attackFlg) {
            AnimatorStateInfo stateInfo = wolfAnimator.GetCurrentAnimatorStateInfo(0);
            if(stateInfo.IsName("Attack")) {
                // The lunge follows the Attack state's normalized time, and damage lands once when
                // that passes 0.4.
                transform.position = Vector3.Lerp(foundWolfPos, foundPlayerPos, Parabola.CalcOver(stateInfo.normalizedTime));
                if(stateInfo.normalizedTime >= 0.4f ) {
                    if(!attackHitFlg) {
                        damageParticle.Play(playerCont.transform.position+Vector3.up, 1.0f);
                        playerCont.Damage();
                    }
                    attackHitFlg   = true;
                }
                attackBeginFlg = true;
            }
            else {
                // The trigger fires before the animator enters Attack. This flag keeps the attack
                // from ending on those first frames.
                if(attackBeginFlg) {
                    attackFlg      = false;
                    attackBeginFlg = false;
                    attackHitFlg   = false;
                    StartRotate();
                }
            }

            return;
        }

        if(rotFlg) {
            // moveSpeed is added to the turn ratio each frame, so 0.05 finishes a turn in 20
            // frames; it is also the snap distance below.
            rotRatio += moveSpeed;
            if(rotRatio >= 1.0f) {
                transform.rotation = destRot;
                rotFlg = false;
            }
            else {
                transform.rotation = Quaternion.Lerp(saveRot, destRot, rotRatio);
            }
        }
        else {
            // Snaps to the point once within moveSpeed, then wraps to the first point.
            float distance = Vector3.Distance(Vector3.zero, movePointList[destPosID]-transform.position);
            if(distance <= moveSpeed) {
                transform.position = movePointList[destPosID];
                ++destPosID;
                if(destPosID>=movePointList.Length) {
                    destPosID = 0;
                }
                StartRotate();
                return;
            }
            // Walks forward 0.04 per frame along its facing, which StartRotate has aimed at the
            // point, and stops on the point so the wolf cannot overshoot.
            transform.Translate(0.0f,0.0f,Mathf.Min(0.04f, distance));
        }
    }

	void OnDrawGizmosSelected() {
		if(movePointList == null || movePointList.Length <= 0) {
			return;
		}
		Gizmos.color = Color.cyan;
		// The closing segment from the last point back to the first matches the patrol's wrap to
		// index 0.
		Gizmos.DrawLine(movePointList[0]+Vector3.up*0.5f,
			            movePointList[movePointList.Length-1]+Vector3.up*0.5f);
		for(int i=0; (i+1)<movePointList.Length; ++i) {
			Gizmos.DrawLine(movePointList[i]+Vector3.up*0.5f, movePointList[i+1]+Vector3.up*0.5f);
		}
	}

    void OnTriggerEnter(Collider other) {
        if(other.gameObject.name == "Player") {
            RaycastHit hitInfo;
            Vector3 wolfPos   = transform.position+Vector3.up;
            Vector3 playerPos = playerCont.transform.position+Vector3.up;
            Vector3 moveVec = playerPos-wolfPos;
            // The ray runs from 1 unit above the wolf to 1 unit above the player. Its first hit
            // must be the player, so anything in between blocks the attack.
            if(Physics.Raycast(new Ray(wolfPos, moveVec), out hitInfo, Vector3.Distance(Vector3.zero, moveVec))) {
                if(hitInfo.transform.gameObject.name == "Player") {
                    // Only the Human form, the girl, is attacked.
                    if(playerCont.GetForm() == PlayerController.Form.Human) {
                        wolfAnimator.SetTrigger("AttackTrg");
                        playerCont.Found();
                        foundWolfPos   = transform.position;
                        foundPlayerPos = hitInfo.point;
                        // Flattened to the wolf's height so the lunge and LookAt stay level.
                        foundPlayerPos.y = foundWolfPos.y;
                        attackFlg = true;
                        transform.LookAt(foundPlayerPos);
                    }
                }
            }
        }
    }

    void StartRotate() {
        saveRot = transform.rotation;
        Vector3 moveVec = movePointList[destPosID]-transform.position;
        // Signed yaw toward the waypoint: a target along -x gives -90, along +x gives 90.
        float rotY = Vector3.Angle(Vector3.forward, moveVec);
        rotY = moveVec.x < 0.0f ? -rotY : rotY;
        destRot = Quaternion.Euler(0.0f, rotY, 0.0f);
        rotFlg = true;
        rotRatio = 0.0f;
    }
}
