// The stage scene, as its scene file would hold it: one layout serves Stage1 to Stage4.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>An animator with its controller's table of trigger and state pairs.</summary>
    static Animator Anim(GameObject go, params string[] table)
    {
        Animator anim = go.AddComponent<Animator>();
        // Entries are read in pairs, trigger then state; an odd last entry is ignored, and no
        // table leaves the controller empty, as for the goal gate and the door.
        for (int i = 0; i + 1 < table.Length; i += 2) anim.controller[table[i]] = table[i + 1];
        return anim;
    }

    static FadeParticle Effect(string name, Transform prefabs)
    {
        // The effect hangs under the inactive prefab root, so it stays out of the scene's active
        // objects.
        GameObject go = Obj(name, prefabs, Vector3.zero);
        go.AddComponent<ParticleSystem>();
        FadeParticle effect = go.AddComponent<FadeParticle>();
        effect.lifeTime = 0.5f;
        return effect;
    }

    static XZ2DRectCollider RectArea(GameObject go, float w, float d)
    {
        XZ2DRectCollider area = go.AddComponent<XZ2DRectCollider>();
        area.judgeRectSize = new Vector2(w, d);
        return area;
    }

    public static void StageScene()
    {
        GameScene game = Obj("GameScene", null, Vector3.zero).AddComponent<GameScene>();
        // "Stage3" loses its five-letter prefix and parses to 3.
        game.stageID = int.Parse(Engine.sceneName.Substring("Stage".Length));
        GameObject prefabs = Obj("Prefabs", null, Vector3.zero);
        prefabs.SetActive(false);
        // This one ConnectManager serves both the goal and the result's ranking.
        ConnectManager connect = Connect();

        // The play screen.
        Transform ui = Canvas("UI");
        game.uiCanvas = ui.GetComponent<Canvas>();
        game.timeText = Txt("Time", ui, 640f, 680f);
        game.countImage = new Image[4];
        // Index 0 is "CountGO" and 1 to 3 are "Count1" to "Count3", all stacked at the centre.
        for (int i = 0; i < 4; i++) game.countImage[i] = Img(i == 0 ? "CountGO" : "Count" + i, ui, 640f, 360f, 300f, 300f);
        VirtualPadController pad = UI("Pad", ui, 192f, 180f, 0f, 0f).AddComponent<VirtualPadController>();
        // The UV positions are screen fractions: 0.15 of 1280 and 0.25 of 720 give the pad's (192,
        // 180), and the free-mode rect spans pixels 0 to 640 across and 0 to 576 up.
        pad.fixedModeUVPos = new Vector2(0.15f, 0.25f);
        pad.freeModeJudgeRectUVPosLD = new Vector2(0f, 0f);
        pad.freeModeJudgeRectUVPosRU = new Vector2(0.5f, 0.8f);
        pad.baseImage = Img("PadBase", pad.transform, 192f, 180f, 200f, 200f);
        pad.knobImage = Img("PadKnob", pad.transform, 192f, 180f, 80f, 80f);
        ActionButton action = UI("Action", ui, 1130f, 220f, 0f, 0f).AddComponent<ActionButton>();
        Serialize(action, "showSpeed", 0.1f);
        action.treeImage = Img("Tree", ui, 1130f, 100f, 200f, 80f);
        string[] actionName = { "Push", "Have", "Put", "Open", "Dash" };
        action.actionButtonList = new SimpleButton[5];
        // All five action buttons share one 160 by 160 spot at (1130, 220), as the two transform
        // buttons below share theirs.
        for (int i = 0; i < 5; i++) action.actionButtonList[i] = Btn(actionName[i], ui, 1130f, 220f, 160f, 160f);
        action.transFoxButton = Btn("TransFox", ui, 960f, 400f, 120f, 120f);
        action.transHumanButton = Btn("TransHuman", ui, 960f, 400f, 120f, 120f);
        SimpleButton optionButton = Btn("OptionButton", ui, 1210f, 650f, 80f, 80f);

        // The camera rig turns by swipes on the right of the screen; its ray looks back at the camera.
        CameraController cam = Obj("CameraRig", null, new Vector3(0f, 1.6f, 0f)).AddComponent<CameraController>();
        // The camera's rect is the right half up to 0.8 of the height, pixels 640 to 1280 by 0 to
        // 576, meeting the pad's free rect at x 640; the option button at y 650 lies above both.
        Serialize(cam, "contJudgeRectUVPosLD", new Vector2(0.5f, 0f));
        Serialize(cam, "contJudgeRectUVPosRU", new Vector2(1f, 0.8f));
        GameObject camRay = Obj("CameraRay", cam.transform, cam.transform.position);
        // Turned 180 degrees, the ray points from the rig toward the camera, and its 8-unit reach
        // equals the camera's 8-unit offset behind the rig.
        camRay.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
        cam.cameraRay = camRay.AddComponent<RayJudge>();
        cam.cameraRay.distance = 8f;
        cam.myCamera = Obj("Camera", cam.transform, new Vector3(0f, 1.6f, -8f)).AddComponent<Camera>();

        // The player: both forms' models and colliders on one object named "Player".
        GameObject pgo = Obj("Player", null, Vector3.zero);
        PlayerController player = pgo.AddComponent<PlayerController>();
        player.cameraCont = cam;
        player.vpCont = pad;
        player.actionButton = action;
        action.playerCont = player;
        // Both forms' colliders live on the same object as the rigidbody; the capsule is centred 1
        // unit up, the sphere 0.5.
        player.rigidBody = pgo.AddComponent<Rigidbody>();
        player.humanCollider = pgo.AddComponent<CapsuleCollider>();
        player.humanCollider.center = new Vector3(0f, 1f, 0f);
        player.foxCollider = pgo.AddComponent<SphereCollider>();
        player.foxCollider.center = new Vector3(0f, 0.5f, 0f);
        // Both models share this table of three trigger and state pairs.
        string[] formTable = { "TransTrg", "TransBegin", "PushTrg", "Push", "DamageTrg", "Damage" };
        player.humanAnimator = Anim(Obj("HumanModel", pgo.transform, Vector3.zero), formTable);
        player.foxAnimator = Anim(Obj("FoxModel", pgo.transform, Vector3.zero), formTable);
        player.humanTimeWindow = Img("HumanWindow", ui, 640f, 680f, 300f, 60f);
        // Both time windows sit on the time text's spot, (640, 680).
        player.foxTimeWindow = Img("FoxWindow", ui, 640f, 680f, 300f, 60f);
        // The player stands at the origin, so this world position is one unit above the player's
        // origin.
        player.rayJudge = Obj("PlayerRay", pgo.transform, Vector3.up).AddComponent<RayJudge>();
        player.rayJudge.distance = 1.5f;
        player.haveKeyTrans = Obj("KeyHold", pgo.transform, new Vector3(0f, 2.2f, 0f)).transform;
        player.moveParticle = Effect("MoveParticle", prefabs.transform);
        player.transParticle = Effect("TransParticle", prefabs.transform);
        player.respawnPanel = Obj("RespawnPanel", null, Vector3.zero).AddComponent<RespawnPanel>();
        // The respawn panel is a separate root object that points back to the player.
        player.respawnPanel.playerCont = player;
        game.playerCont = player;

        // North: four jewels on the way to the goal.
        GameObject ggo = Obj("Goal", null, new Vector3(0f, 0f, 12f));
        GameObject jewels = Obj("Jewels", null, Vector3.zero);
        game.jeweContlList = new JewelController[4];
        for (int i = 0; i < 4; i++) {
            // Jewels stand 1 unit up at z 3, 5, 7 and 9, between the start and the goal at z 12.
            JewelController jewel = Obj("Jewel" + (i + 1), jewels.transform, new Vector3(0f, 1f, 3f + 2f * i)).AddComponent<JewelController>();
            jewel.playerCont = player;
            jewel.xzCollider = jewel.gameObject.AddComponent<XZ2DCircleCollider>();
            jewel.xzCollider.judgeRad = 1f;
            // Icons run along the top left at x 60, 130, 200 and 270.
            jewel.iconImage = Img("JewelIcon" + (i + 1), ui, 60f + i * 70f, 660f, 60f, 60f);
            // Door fires sit at x -1.5 to 1.5 in steps of 1, two units up at the goal's z; Obj
            // takes world positions, so parenting to the goal doesn't shift them.
            jewel.doorFire = Obj("DoorFire" + (i + 1), ggo.transform, new Vector3(i - 1.5f, 2f, 12f)).AddComponent<ParticleSystem>();
            game.jeweContlList[i] = jewel;
        }
        GoalManager goal = ggo.AddComponent<GoalManager>();
        goal.playerCont = player;
        goal.goalAnimator = Anim(Obj("GoalGate", ggo.transform, new Vector3(0f, 1f, 12f)));
        goal.goalCollider = RectArea(ggo, 2f, 2f);
        goal.playerGoalPos = Obj("GoalPos", ggo.transform, new Vector3(0f, 0f, 12f)).transform;
        // The goal camera stands 4 units past the gate at z 16 and is turned back toward (0, 1,
        // 12).
        goal.goalCameraTrans = Obj("GoalCamera", ggo.transform, new Vector3(0f, 2f, 16f)).transform;
        goal.goalCameraTrans.LookAt(new Vector3(0f, 1f, 12f));
        goal.gameScene = game;
        goal.connect = connect;
        goal.ads = Obj("Ads", null, Vector3.zero).AddComponent<ADSManager>();
        game.goalManager = goal;

        // East: two blocks in a row, and their reset panel to the north-east.
        MoveCubeReseter reseter = Obj("MoveCubes", null, Vector3.zero).AddComponent<MoveCubeReseter>();
        reseter.transParticle = Effect("CubeParticle", prefabs.transform);
        // The 2-unit cubes at x 6 and 10 fill x 5 to 7 and 9 to 11, leaving a 2-unit gap between
        // them.
        foreach (float x in new float[] { 6f, 10f }) {
            Obj("MoveCube", reseter.transform, new Vector3(x, 1f, 0f)).AddComponent<BoxCollider>().size = new Vector3(2f, 2f, 2f);
        }
        ResetPanel reset = Obj("ResetPanel", null, new Vector3(3f, 0f, 3f)).AddComponent<ResetPanel>();
        reset.playerCont = player;
        reset.moveCubeReseter = reseter;

        // West: the key on its base, the door's base and the door.
        KeyController key = Obj("Key", null, new Vector3(-4f, 0.5f, 0f)).AddComponent<KeyController>();
        // Each base is a 2 by 2 area: the key's at x -4, the door's at x -8, next to the door.
        key.initKeyBase = RectArea(Obj("KeyBase", null, new Vector3(-4f, 0f, 0f)), 2f, 2f);
        key.destKeyBase = RectArea(Obj("DoorKeyBase", null, new Vector3(-8f, 0f, 0f)), 2f, 2f);
        GameObject door = Obj("Door", null, new Vector3(-9.5f, 1f, 0f));
        // The door is half a unit thick and spans x -9.75 to -9.25.
        door.AddComponent<BoxCollider>().size = new Vector3(0.5f, 2f, 2f);
        key.doorAnimator = Anim(door);
        player.keyContList = new KeyController[] { key };

        // South-west: a bow shooting west along z = -3 into a wall.
        GameObject bow = Obj("Bow", null, new Vector3(-2f, 0f, -3f));
        // A -90 degree yaw turns the bow's forward from +z to -x.
        bow.transform.localEulerAngles = new Vector3(0f, -90f, 0f);
        BowController bowCont = bow.AddComponent<BowController>();
        bowCont.shotInterval = 1.5f;
        // The template arrow waits under the floor, out of every trigger's reach; its copies fly from the bow.
        GameObject arrow = Obj("arrow", bow.transform, new Vector3(-2f, -100f, -3f));
        bowCont.arrowCont = arrow.AddComponent<ArrowController>();
        BoxCollider arrowCollider = arrow.AddComponent<BoxCollider>();
        arrowCollider.isTrigger = true;
        arrowCollider.size = new Vector3(0.2f, 0.2f, 1f);
        bowCont.arrowCont.rayJudge = Obj("ArrowRay", arrow.transform, arrow.transform.position).AddComponent<RayJudge>();
        bowCont.arrowCont.rayJudge.distance = 0.5f;
        bowCont.arrowCont.fadeParticle = Effect("HitParticle", prefabs.transform);
        // The wall spans x -11.5 to -10.5 and z -5 to -1, so it crosses the arrows' line at z -3.
        Obj("Wall", null, new Vector3(-11f, 1f, -3f)).AddComponent<BoxCollider>().size = new Vector3(1f, 2f, 4f);

        // South: a wolf on patrol, its sight a trigger box.
        WolfController wolf = Obj("Wolf", null, new Vector3(0f, 0f, -9f)).AddComponent<WolfController>();
        wolf.moveSpeed = 0.05f;
        wolf.wolfAnimator = Anim(wolf.gameObject, "AttackTrg", "Attack");
        // The wolf patrols between z -9 and z -11.
        wolf.movePointList = new Vector3[] { new Vector3(0f, 0f, -9f), new Vector3(0f, 0f, -11f) };
        wolf.damageParticle = Effect("DamageParticle", prefabs.transform);
        wolf.playerCont = player;
        BoxCollider sight = wolf.gameObject.AddComponent<BoxCollider>();
        sight.isTrigger = true;
        sight.center = new Vector3(0f, 1f, 0f);
        // The sight box covers x -3 to 3 and z -12 to -6 around the wolf's start, from the ground
        // to 2 units up.
        sight.size = new Vector3(6f, 2f, 6f);

        // South-east: a trans panel that makes a fox, and a fox zone east of it.
        TransPanel trans = Obj("TransPanel", null, new Vector3(3f, 0f, -3f)).AddComponent<TransPanel>();
        trans.playerCont = player;
        trans.forceForm = PlayerController.Form.Fox;
        trans.panelNum = new Position { x = 1, y = 1 };
        trans.beginPanelGO = Obj("PanelTile", trans.transform, trans.transform.position);
        // The panel stands at (3, 0, -3), and the 4 by 4 fox zone at x 6 spans x 4 to 8, just east
        // of it.
        player.foxZoneList = new XZ2DRectCollider[] { RectArea(Obj("FoxZone", null, new Vector3(6f, 0f, -3f)), 4f, 4f) };

        // Result, ranking and options over the play screen.
        Transform top = Canvas("ResultCanvas");
        ResultManager result = UI("Result", top, 640f, 360f, 0f, 0f).AddComponent<ResultManager>();
        result.windowImage = Img("ResultWindow", result.transform, 640f, 400f, 800f, 400f);
        result.scoreText = Txt("Score", result.transform, 640f, 460f);
        result.hiScoreText = Txt("HiScore", result.transform, 640f, 380f);
        result.rankingButton = Btn("ResultRanking", result.transform, 440f, 200f);
        result.stageSelectButton = Btn("ResultSelect", result.transform, 640f, 200f);
        result.retryButton = Btn("ResultRetry", result.transform, 840f, 200f);
        result.gameScene = game;
        // This ranking gets no stage buttons but shares the stage's ConnectManager.
        result.ranking = Ranking(top, new StageButton[0], connect);
        // The result window, like the achievement image below, starts hidden.
        result.gameObject.SetActive(false);
        goal.resultManager = result;
        goal.achieveImage = Img("Achieve", top, 640f, 620f, 400f, 100f);
        goal.achieveImage.gameObject.SetActive(false);
        // The stage's options take end mode "StageEnd" and get the pad, and the camera shares the
        // same window.
        game.optionWindow = Options(Canvas("OptionCanvas"), optionButton, "StageEnd", pad);
        cam.optionWindow = game.optionWindow;
        // Common again comes last, so the dialog and fader canvases follow all of the stage's
        // canvases.
        Common();
    }
}
