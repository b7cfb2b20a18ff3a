/*
 * Moves and animates the player, who switches between a Human and a Fox rig, each with its own
 * animator, collider and time window. Control is called from outside once per frame. It follows
 * the camera, reads the virtual pad and runs the transform, push and key checks, each of which may
 * set buttonID. It then shows the winning action button and advances any transform, push or damage
 * in progress. The action field gates these steps, and OnPanel, Found, Damage and SetAction let
 * other objects feed state in between calls.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class PlayerController : MonoBehaviour
{
    public float moveSpeed = 3f;

    public CameraController cameraCont = null;
    public VirtualPadController vpCont = null;
    public ActionButton actionButton = null;

    public Rigidbody rigidBody = null;
    public RayJudge rayJudge = null;

    public Image humanTimeWindow = null;
    public Animator humanAnimator = null;
    public CapsuleCollider humanCollider = null;

    public Image foxTimeWindow = null;
    public Animator foxAnimator = null;
    public SphereCollider foxCollider = null;

    public FadeParticle moveParticle = null;
    public FadeParticle transParticle = null;

    public RespawnPanel respawnPanel = null;

    /// <summary>
    /// Zones where the Fox cannot turn back into a Human; null means none.
    /// </summary>
    public XZ2DRectCollider[] foxZoneList = null;

    public KeyController[] keyContList = null;
    /// <summary>
    /// CheckKeyCarry does nothing while this is null.
    /// </summary>
    public Transform haveKeyTrans = null;
    // Keyオブジェクトを持つ

    //プレイヤーの姿勢
    public enum Form : byte
    {
        Human,
        Fox
    }

    //プレイヤーのアクション状態
    public enum Action : byte
    {
        Normal,
        Trans,
        Push,
        Carry,
        Found,
        Damage
    }

    bool contEnableFlg = false;
    /// <summary>
    /// Set by OnPanel between frames and cleared near the end of Control, so a panel must call
    /// OnPanel every frame to keep the player raised.
    /// </summary>
    bool panelOnFlg = false;

    Form form = Form.Human;
    Action action = Action.Normal;
    /// <summary>
    /// Action button to display this frame; reset in each Control and overwritten by later checks.
    /// </summary>
    ActionButton.ID buttonID = ActionButton.ID.Null;

    float lookAngle = 0.0f;
    float lookRadian = 0.0f;

    /// <summary>
    /// Only x and z are ever written, so y stays 0.
    /// </summary>
    Vector3 moveVec = Vector3.zero;

    /// <summary>
    /// State of the current push: the cube, its start position, the full offset to move it, its
    /// facing and its progress from 0 to 1.
    /// </summary>
    Transform moveCubeTrans = null;
    Vector3 moveCubeOldPos = Vector3.zero;
    Vector3 moveCubeVec = Vector3.zero;
    Direction moveCubeDir = Direction.Null;
    float moveCubeRatio = 0f;

    // Use this for initialization
    void Start ()
    {
        // Runs even though form already starts as Human, so the rig objects and colliders are
        // brought in line with the field.
        TransForm(Form.Human);
    }
	
	public void Control ()
    {
        if (!contEnableFlg) SetContEnable(true);

        // Uses panelOnFlg as left by OnPanel calls since the previous Control.
        CheckOnPanel();
        cameraCont.Control();
        cameraCont.transform.position = transform.position + (Vector3.up * 1.6f);

        // Later checks override earlier ones: Push from PushCheck, then Have, Open or Put from
        // CheckKeyCarry, and in Fox form Dash always wins.
        buttonID = ActionButton.ID.Null;

        VPContUpdate();

        TransCheck();

        PushCheck();

        CheckKeyCarry();

        if (form == Form.Fox) buttonID = ActionButton.ID.Dash;

        actionButton.SelectShowButton(buttonID);

        // Cleared only after CheckOnPanel has consumed it.
        panelOnFlg = false;

        TransUpdate();
        PushUpdate();

        DamageUpdate();
    }

    //操作有効状態を設定する
    public void SetContEnable(bool setEnable)
    {
        vpCont.SetContEnable(setEnable);
        actionButton.SetContEnable(setEnable);
    }

    //パネル上かを調べる
    void CheckOnPanel()
    {
        Vector3 ppos = transform.position;

        if (panelOnFlg)
        {
            // Height is snapped rather than left to physics: 0.2 on a panel, 0 otherwise.
            ppos.y = 0.2f;
        }
        else
        {
            ppos.y = 0f;
        }

        transform.position = ppos;
    }

    //VirtualPadベースの移動処理
    void VPContUpdate()
    {
        //通常時かキー持ち上げ時のみ有効
        if ((action == Action.Normal || action == Action.Carry) && vpCont.CheckKnobCont())
        {
            //移動方向を代入
            lookAngle = cameraCont.transform.eulerAngles.y + vpCont.GetKnobAngle();
            // Heading is camera yaw plus knob angle. Using x = sin and z = cos makes 0 degrees
            // point along +z and 90 degrees along +x.
            transform.rotation = Quaternion.Euler(0, lookAngle, 0);

            lookRadian = (lookAngle) * Mathf.Deg2Rad;

            moveVec.x = Mathf.Sin(lookRadian);
            moveVec.z = Mathf.Cos(lookRadian);

            switch (form)
            {
                // Speed is knob ratio times moveSpeed, halved while carrying: a ratio of 1 with
                // moveSpeed 3 gives 3, or 1.5 with a key. Assigning the whole velocity also zeroes
                // its y component.
                case Form.Human:
                    //キー持ち上げ中
                    if (action == Action.Carry) rigidBody.velocity = (moveVec * vpCont.GetKnobRatio()) * moveSpeed * 0.5f;
                    else rigidBody.velocity = (moveVec * vpCont.GetKnobRatio()) * moveSpeed;

                    humanAnimator.SetBool("MoveFlg", true);
                    // The walk cycle speeds up with the knob; at full tilt it plays at 1.5x.
                    humanAnimator.speed = vpCont.GetKnobRatio() * 1.5f;
                    break;
                case Form.Fox:
                    foxAnimator.SetBool("MoveFlg", true);
                    //ダッシュ処理
                    TouchPhase? phase = actionButton.GetActionButtonPhase(ActionButton.ID.Dash);
                    // Dash holds while the button is pressed or held still. It runs at twice
                    // moveSpeed regardless of knob tilt, so 6 with the default speed.
                    if (MultiTapManager.EqualPhase(phase, TouchPhase.Began) || MultiTapManager.EqualPhase(phase, TouchPhase.Stationary))
                    {
                        rigidBody.velocity = (moveVec) * moveSpeed * 2.0f;
                        foxAnimator.SetBool("DashFlg", true);
                        foxAnimator.speed = 1f;
                    }
                    else
                    {
                        rigidBody.velocity = (moveVec * vpCont.GetKnobRatio()) * moveSpeed;
                        foxAnimator.SetBool("DashFlg", false);
                        foxAnimator.speed = vpCont.GetKnobRatio() * 1.5f;
                    }
                    break;
            }

            moveParticle.Play(transform.position, 1f);
        }
        else
        {
            //停止状態へ
            rigidBody.velocity *= 0.5f;

            // This branch also covers Push, Trans, Found and Damage, so pad input never moves the
            // player then. Halving the velocity each frame and then snapping below 0.01 stops a
            // speed of 3 after nine calls: 3/512 is under 0.01, while 3/256 is not.
            if (Vector3.Distance(Vector3.zero, rigidBody.velocity) <= 0.01f) rigidBody.velocity = Vector3.zero;

            switch (form)
            {
                case Form.Human:
                    humanAnimator.SetBool("MoveFlg", false);
                    humanAnimator.speed = 1f;
                    break;
                case Form.Fox:
                    foxAnimator.SetBool("MoveFlg", false);
                    foxAnimator.SetBool("DashFlg", false);
                    foxAnimator.speed = 1f;
                    break;
            }
        }
    }

    //姿勢を切り替える（通常時のみ）
    void TransCheck()
    {
        // Only starts the transform by firing the trigger and setting Trans; TransUpdate swaps the
        // form later.
        if (action != Action.Normal) return;

        switch (form)
        {
            case Form.Human:
                if (actionButton.CheckTransFox())
                {
                    humanAnimator.SetTrigger("TransTrg");
                    action = Action.Trans;
                }
                break;
            case Form.Fox:
                //FoxZone上はHumanに戻れない
                if (!CheckFoxZone() && actionButton.CheckTransHuman())
                {
                    foxAnimator.SetTrigger("TransTrg");
                    action = Action.Trans;
                }
                break;
        }
    }

    //FoxZoneを調べる
    bool CheckFoxZone()
    {
        if (foxZoneList == null) return false;

        for(int i=0; i<foxZoneList.Length; i++)
        {
            // Returns on the first zone containing the player's position.
            if (foxZoneList[i].JudgeMyInPos(transform.position)) return true;
        }

        return false;
    }

    //変身中
    void TransUpdate()
    {
        if (action != Action.Trans) return;

        switch (form)
        {
            case Form.Human:
                AnimatorStateInfo state = humanAnimator.GetCurrentAnimatorStateInfo(0);

                // The form swaps at 65% through TransBegin. TransForm runs first, so the end
                // trigger is set on the rig that just became active.
                if (state.IsName("Base Layer.TransBegin") && state.normalizedTime >= 0.65f)
                {
                    //GotoFoxForm
                    TransForm(Form.Fox);
                    foxAnimator.SetTrigger("TransEndTrg");
                    TransParticle(2.5f);

                    action = Action.Normal;
                }
                break;
            case Form.Fox:
                state = foxAnimator.GetCurrentAnimatorStateInfo(0);

                if (state.IsName("Base Layer.TransBegin") && state.normalizedTime >= 0.65f)
                {
                    //GotoHumanForm
                    TransForm(Form.Human);
                    humanAnimator.SetTrigger("TransEndTrg");
                    TransParticle(2.5f);

                    action = Action.Normal;
                }
                break;
        }
    }

    //押せるオブジェクトをチェック
    void PushCheck()
    {
        // Pushing is Human-only and starts only from Normal.
        if (form == Form.Fox || action != Action.Normal) return;

        RaycastHit hit;
        // A pushable cube is recognised purely by its object name.
        if (rayJudge.CheckRay(out hit) && hit.transform.name == "MoveCube")
        {
            //押すボタンを表示する
            buttonID = ActionButton.ID.Push;
            TouchPhase? phase = actionButton.GetActionButtonPhase(ActionButton.ID.Push);
            if (MultiTapManager.EqualPhase(phase, TouchPhase.Ended))
            {
                moveCubeTrans = hit.transform;
                moveCubeOldPos = moveCubeTrans.position;
                // Minus the hit normal points from the player into the cube; doubled, it is the
                // full push distance. For example, a face normal of (0, 0, -1) gives (0, 0, 2),
                // classed as Front by the 0.5 thresholds below.
                moveCubeVec = -hit.normal.normalized * 2;
                moveCubeRatio = 0f;
                //モーション時の向きを取得
                if(moveCubeVec.x < -0.5f)
                {
                    moveCubeDir = Direction.Left;
                }
                else if (moveCubeVec.x > 0.5f)
                {
                    moveCubeDir = Direction.Right;
                }
                else if (moveCubeVec.z < -0.5f)
                {
                    moveCubeDir = Direction.Back;
                }
                else if (moveCubeVec.z > 0.5f)
                {
                    moveCubeDir = Direction.Front;
                }

                // rPos offsets half a unit sideways from the push axis and rVec points along it,
                // so two parallel rays sample the cube's path on either side of its centre.
                Vector3 rPos = Vector3.zero;
                Vector3 rVec = Vector3.zero;

                switch (moveCubeDir)
                {
                    case Direction.Front:
                        rPos.x = 0.5f;
                        rVec.z = 2f;
                        break;
                    case Direction.Right:
                        rPos.z= 0.5f;
                        rVec.x = 2f;
                        break;
                    case Direction.Back:
                        rPos.x = 0.5f;
                        rVec.z = -2f;
                        break;
                    case Direction.Left:
                        rPos.z = 0.5f;
                        rVec.x = -2f;
                        break;
                }
                RaycastHit rc;
                // The push starts only if neither ray hits anything within 2 units.
                if (!Physics.Raycast(new Ray(moveCubeOldPos + rPos, rVec), out rc, 2f) &&
                    !Physics.Raycast(new Ray(moveCubeOldPos - rPos, rVec), out rc, 2f))
                {
                    //向きを設定
                    transform.rotation = Quaternion.Euler(0, (int)moveCubeDir * 90, 0);

                    // The yaw above is the Direction value's integer times 90. The human collider
                    // stays off for the whole push, and PushUpdate turns it back on.
                    humanAnimator.SetTrigger("PushTrg");
                    humanCollider.enabled = false;
                    action = Action.Push;

                    SoundManager.PlaySE("MoveCube");
                }
            }
        }
    }

    //押し処理
    void PushUpdate()
    {
        if (action != Action.Push) return;

        AnimatorStateInfo state = humanAnimator.GetCurrentAnimatorStateInfo(0);
        if(state.IsName("Base Layer.Push"))
        {
            //向きを設定
            transform.rotation = Quaternion.Euler(0, (int)moveCubeDir * 90, 0);

            // Maps normalizedTime 0.2 to 0.9 onto 0 to 1. At 0.55 the ratio is 0.5, so the cube
            // has moved 1 unit of its 2.
            moveCubeRatio = (state.normalizedTime - 0.2f) / 0.7f;
            if (state.normalizedTime >= 0.2f && state.normalizedTime <= 0.9f)
            {
                moveCubeTrans.position = moveCubeOldPos + (moveCubeVec * moveCubeRatio);
                // The player trails the cube by 0.85 of the push vector, 1.7 units.
                transform.position = moveCubeTrans.position - (moveCubeVec * 0.85f);

                moveParticle.Play(transform.position, 4f);
            }else if(moveCubeRatio > 1f)
            {
                // Past 0.9 the cube is snapped exactly to its end position.
                moveCubeTrans.position = moveCubeOldPos + moveCubeVec;
                transform.position = moveCubeTrans.position - (moveCubeVec * 0.85f);
            }
        }
        else
        {
            // moveCubeRatio is reset to 0 when a push starts and stays at or below 0 until the
            // Push clip passes 0.2. This waits out the frames before that state begins and returns
            // to Normal only after it ends.
            if (moveCubeRatio > 0f)
            {
                action = Action.Normal;
                humanCollider.enabled = true;
            }
        }
    }

    //キーを持つ処理
    void CheckKeyCarry()
    {
        // Keys can be handled only in Human form.
        if (form == Form.Fox) return;

        //誰かがKeyを持っているかを調べる
        if (keyContList == null || haveKeyTrans == null) return;
        // Every key is checked, each testing have, then open, then put. A later key's button
        // replaces an earlier one's, and presses count on the touch's Ended phase.
        for(int i=0; i<keyContList.Length; i++)
        {
            //Keyを持てる位置にいる時
            if (keyContList[i].CheckCanHave(this))
            {
                TouchPhase? phase = actionButton.GetActionButtonPhase(ActionButton.ID.Have);
                if (MultiTapManager.EqualPhase(phase, TouchPhase.Ended))
                {
                    keyContList[i].HaveKey(this);
                }
                buttonID = ActionButton.ID.Have;
            }
            else if (keyContList[i].CheckCanOpen(this))
            {
                TouchPhase? phase = actionButton.GetActionButtonPhase(ActionButton.ID.Open);
                if (MultiTapManager.EqualPhase(phase, TouchPhase.Ended))
                {
                    keyContList[i].OpenKey(this);
                }
                buttonID = ActionButton.ID.Open;
            }
            else if (keyContList[i].CheckCanPut())
            {
                TouchPhase? phase = actionButton.GetActionButtonPhase(ActionButton.ID.Put);
                if (MultiTapManager.EqualPhase(phase, TouchPhase.Ended))
                {
                    keyContList[i].PutKey(this);
                }
                buttonID = ActionButton.ID.Put;
            }
        }
    }

    //自分が敵に見つかった時
    public void Found()
    {
        //見つからない演出中は除く
        if (action == Action.Push) return;

        // Control's own steps never clear Found; SetAction can.
        SoundManager.PlaySE("Found");
        action = Action.Found;
    }

    //ダメージを受けた時
    public void Damage()
    {
        if (action == Action.Push) return;

        // Every key is told to drop, so a carried key is released on any hit.
        for (int i = 0; i < keyContList.Length; i++)
        {
            keyContList[i].PutKey(this);
        }

        switch (form)
        {
            case Form.Human:
                humanAnimator.SetTrigger("DamageTrg");
                break;
            case Form.Fox:
                foxAnimator.SetTrigger("DamageTrg");
                break;
        }

        SoundManager.PlaySE("Damage");

        action = Action.Damage;
    }

    //ダメージ時の演出
    public void DamageUpdate()
    {
        if (action != Action.Damage) return;

        switch (form)
        {
            case Form.Human:
                AnimatorStateInfo state = humanAnimator.GetCurrentAnimatorStateInfo(0);
                // At 80% of the Damage clip the player is moved to the respawn panel's position
                // and rotation and returns to Normal.
                if (state.IsName("Damage") && state.normalizedTime >= 0.8f)
                {
                    humanAnimator.speed = 1f;

                    transform.position = respawnPanel.transform.position;
                    transform.rotation = respawnPanel.transform.rotation;
                    TransParticle(1f);

                    action = Action.Normal;
                }
                break;
            case Form.Fox:
                state = foxAnimator.GetCurrentAnimatorStateInfo(0);
                if (state.IsName("Damage") && state.normalizedTime >= 0.8f)
                {
                    foxAnimator.speed = 1f;

                    transform.position = respawnPanel.transform.position;
                    transform.rotation = respawnPanel.transform.rotation;
                    TransParticle(1f);

                    action = Action.Normal;
                }
                break;
        }
    }

    //上に乗る（毎フレーム呼ぶ）
    public void OnPanel()
    {
        panelOnFlg = true;
    }

    //姿勢を取得する
    public Form GetForm()
    {
        return form;
    }

    //状態を設定する
    public void SetAction(Action setAction)
    {
        action = setAction;
    }

    //姿勢を設定する
    bool TransForm(Form setForm)
    {
        // Reports whether the form actually changed; the rig switch below runs either way.
        bool trsFlg = (form != setForm);

        form = setForm;

        switch (form)
        {
            case Form.Human:
                humanTimeWindow.gameObject.SetActive(true);
                humanAnimator.gameObject.SetActive(true);
                humanCollider.enabled = true;
                foxTimeWindow.gameObject.SetActive(false);
                foxAnimator.gameObject.SetActive(false);
                foxCollider.enabled = false;
                break;
            case Form.Fox:
                humanTimeWindow.gameObject.SetActive(false);
                humanAnimator.gameObject.SetActive(false);
                humanCollider.enabled = false;
                foxTimeWindow.gameObject.SetActive(true);
                foxAnimator.gameObject.SetActive(true);
                foxCollider.enabled = true;
                break;
        }

        return trsFlg;
    }

    //外部から姿勢を入れ替える（演出時のみ想定）
    public void ForceTrans(Form setForm)
    {
        // The particle plays only when the form really changed.
        if (TransForm(setForm))
        {
            TransParticle(1f);
        }
    }

    //変身時のパーティクル
    void TransParticle(float setHeight)
    {
        SoundManager.PlaySE("Bomb");

        Vector3 pos = transform.position;
        // The particle sits at the player's x and z at the given height: 2.5 after a form change,
        // 1 after a respawn or forced change.
        pos.y = setHeight;
        transParticle.transform.position = pos;
        transParticle.Play(pos, 1f);
    }
}
