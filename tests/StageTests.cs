/*
 * Plays Stage 1 by simulated touches and checks the countdown, pad and camera control, girl and
 * fox forms, block pushing, the key and door, hazards, jewels, the goal and the option menu.
 * StartStage lets the countdown pass, WalkTo steers the virtual pad frame by frame toward a floor
 * point, and Press waits for an action button before tapping it; PickUpKey and ReachGoal chain
 * these into longer routes. Goal tests start a local server, register a player on it, then read
 * the ranking back by posting to it directly. Assertions read positions, component state and the
 * printed log lines such as "se" sound names.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class StageTests : Play
{
    /// <summary>
    /// Screen point where finger 1 presses the fixed pad; every tilt here offsets it by 150 pixels,
    /// and moving up on screen walks toward +z.
    /// </summary>
    const float PadX = 192f, PadY = 180f;

    /// <summary>
    /// Looked up again on every read, so it always follows the active Player object.
    /// </summary>
    PlayerController Player { get { return Get<PlayerController>("Player"); } }
    Vector3 Pos { get { return Player.transform.position; } }

    /// <summary>Stage 1 after its countdown, the girl at the start.</summary>
    void StartStage()
    {
        Engine.StartScene("Stage1");
        // 305 frames cover the countdown; the countdown test sees the clock start near frame 310.
        run.Wait(305);
    }

    /// <summary>Holds the pad toward a point of the floor until the player stands there.</summary>
    void WalkTo(float x, float z, int frames = 900)
    {
        run.Down(1, PadX, PadY);
        for (int i = 0; i < frames; i++) {
            Vector3 d = new Vector3(x, 0f, z) - Pos;
            // Height is dropped so a raised floor, such as the 0.2 seen on the reset panel, cannot
            // keep the distance above 0.1.
            d.y = 0f;
            if (d.magnitude < 0.1f) break;
            // The pad is read relative to the camera, so the camera yaw is subtracted from the
            // world heading; e.g. a target straight along +x with yaw 0 gives π/2 and the finger
            // goes to PadX+150, PadY, while a target at 40° under a 40° yaw gives 0, straight up.
            float angle = (float)Math.Atan2(d.x, d.z) - Player.cameraCont.transform.eulerAngles.y * Mathf.Deg2Rad;
            run.Move(1, PadX + 150f * (float)Math.Sin(angle), PadY + 150f * (float)Math.Cos(angle));
        }
        // Lifting and waiting 10 frames lets the player come to rest before the caller reads the
        // position.
        run.Up(1);
        run.Wait(10);
    }

    /// <summary>Taps an action button once it has grown out of the tree.</summary>
    void Press(string button)
    {
        // Up to 60 frames for the button to become active, then 15 more before its position is
        // read for the tap.
        Assert.True(WaitFor(() => Engine.GetObjects().Any(o => o.name == button && o.activeInHierarchy), 60));
        run.Wait(15);
        Tap(button);
    }

    /// <summary>The girl walks to the key and picks it up.</summary>
    Transform PickUpKey()
    {
        StartStage();
        WalkTo(-4f, 0f);
        Press("Have");
        run.Wait(2);
        // The key's transform is returned so tests can follow which object holds it.
        return Obj("Key").transform;
    }

    [Fact]
    public void CountdownThenTheClockRunsAndStopsWhenPaused()
    {
        Engine.StartScene("Stage1");
        run.Wait(90);
        // At frame 90 the "3" image of the countdown is still shown.
        Assert.True(Get<UnityEngine.UI.Image>("Count3").enabled);
        run.Wait(220);
        // Word 1 of each sound line is the sound name, so volumes are ignored: three ButtonEnter
        // then one ButtonAction during the countdown.
        Assert.Equal(new[] { "ButtonEnter", "ButtonEnter", "ButtonEnter", "ButtonAction" },
            Lines().Where(l => l.StartsWith("se ")).Select(l => l.Split(' ')[1]).ToArray());
        Assert.StartsWith("00:00.", Text("Time"));
        run.Wait(60);
        // 60 more frames move the clock past one second.
        Assert.StartsWith("00:01.", Text("Time"));

        Tap("OptionButton");
        run.Wait(5);
        string paused = Text("Time");
        run.Wait(120);
        Assert.Equal(0f, Time.timeScale);
        // Pausing sets the time scale to 0, and the clock text stays identical over 120 frames.
        Assert.Equal(paused, Text("Time"));
    }

    [Fact]
    public void PadWalksThePlayerAndASwipeTurnsTheCamera()
    {
        StartStage();
        run.Down(1, PadX, PadY);
        run.Move(1, PadX, PadY + 150f);
        run.Wait(60);
        run.Up(1);
        // 60 frames of a full upward tilt walk 2.5 to 3.2 units along +z with no sideways drift.
        Assert.InRange(Pos.z, 2.5f, 3.2f);
        Assert.InRange(Pos.x, -0.05f, 0.05f);

        // Finger 2 drags 100 pixels on the right side, turning the camera about 40°.
        run.Down(2, 900f, 300f);
        run.Move(2, 1000f, 300f);
        run.Up(2);
        Assert.InRange(Player.cameraCont.transform.eulerAngles.y, 39f, 41f);
        // The same tilt now walks along the camera's new facing.
        Vector3 from = Pos;
        run.Down(1, PadX, PadY);
        run.Move(1, PadX, PadY + 150f);
        run.Wait(60);
        run.Up(1);
        Vector3 d = Pos - from;
        // The same upward tilt now heads about 40° off +z over the same distance.
        Assert.InRange(Math.Atan2(d.x, d.z) * Mathf.Rad2Deg, 38f, 42f);
        Assert.InRange(d.magnitude, 2.5f, 3.2f);
    }

    [Fact]
    public void ButtonsTurnGirlAndFoxAndTheFoxDashes()
    {
        StartStage();
        Tap("TransFox");
        run.Wait(60);
        Assert.Equal(PlayerController.Form.Fox, Player.GetForm());
        // The fox form hides the human model.
        Assert.False(Player.humanAnimator.gameObject.activeSelf);

        run.Down(1, PadX, PadY);
        run.Move(1, PadX + 150f, PadY);
        // Holding the pad makes the Dash button appear; finger 2 holds it while finger 1 stays on
        // the pad.
        Assert.True(WaitFor(() => Engine.GetObjects().Any(o => o.name == "Dash" && o.activeInHierarchy), 60));
        run.Wait(15);
        Vector3 dashPos = Obj("Dash").transform.position;
        run.Down(2, dashPos.x, dashPos.y);
        float x = Pos.x;
        run.Wait(30);
        // About 3 units in 30 frames, roughly twice the walking speed measured above.
        Assert.InRange(Pos.x - x, 2.8f, 3.1f);
        run.Up(2);
        run.Up(1);

        Tap("TransHuman");
        run.Wait(60);
        Assert.Equal(PlayerController.Form.Human, Player.GetForm());
    }

    [Fact]
    public void TransPanelMakesAFoxAndTheFoxZoneKeepsIt()
    {
        StartStage();
        WalkTo(3f, -3f);
        // The panel at (3, -3) turns the girl into a fox.
        Assert.Equal(PlayerController.Form.Fox, Player.GetForm());
        WalkTo(6f, -3f);
        Tap("TransHuman");
        run.Wait(60);
        // Inside the fox zone at (6, -3) the TransHuman tap leaves the fox form.
        Assert.Equal(PlayerController.Form.Fox, Player.GetForm());
    }

    [Fact]
    public void PushMovesABlockTwoUnitsAndTheResetPanelPutsItBack()
    {
        StartStage();
        Transform cube = Obj("MoveCubes").transform.GetChild(0);
        WalkTo(4.2f, 0f);
        Press("Push");
        run.Wait(80);
        // One push moves the first block from x 6 to 8, and the player follows to about 6.3.
        Assert.Equal(8f, cube.position.x, 2);
        Assert.InRange(Pos.x, 6.2f, 6.4f);

        WalkTo(3f, 3f);
        // Standing on the reset panel at (3, 3) returns the block to x 6.
        Assert.Equal(6f, cube.position.x, 2);
        Assert.Equal(0.2f, Pos.y, 2);
    }

    [Fact]
    public void PushIsStoppedByABlockAhead()
    {
        StartStage();
        Transform cube = Obj("MoveCubes").transform.GetChild(0);
        WalkTo(4.2f, 0f);
        Press("Push");
        run.Wait(80);
        Press("Push");
        run.Wait(80);
        // The second push is blocked, so the block stays at x 8.
        Assert.Equal(8f, cube.position.x, 2);
    }

    [Fact]
    public void KeyIsCarriedSlowlyAndOpensTheDoorAtItsBase()
    {
        Transform key = PickUpKey();
        Assert.Equal("KeyHold", key.parent.name);
        Assert.True(Player.humanAnimator.GetBool("CarryFlg"));

        run.Down(1, PadX, PadY);
        run.Move(1, PadX - 150f, PadY);
        float x = Pos.x;
        run.Wait(60);
        run.Up(1);
        // Carrying, 60 frames move only 1.4 to 1.6 units, about half the free walk.
        Assert.InRange(x - Pos.x, 1.4f, 1.6f);
        WalkTo(-8f, 0f);
        Press("Open");
        run.Wait(2);
        Assert.True(Get<Animator>("Door").GetBool("OpenFlg"));
        // Opening hands the key from the player's hold to the door's base.
        Assert.Equal("DoorKeyBase", key.parent.name);
    }

    [Fact]
    public void ArrowHitDropsTheCarriedKeyAndSendsThePlayerBack()
    {
        Transform key = PickUpKey();
        WalkTo(-4f, -3f);
        // At (-4, -3) an arrow hits; the key falls back to its base within 200 frames.
        Assert.True(WaitFor(() => key.parent.name == "KeyBase", 200));
        Assert.Equal(1, Count("se Damage "));
        // The hit sends the player back to the origin and ends the carry.
        Assert.True(WaitFor(() => Pos.magnitude < 0.3f, 120));
        Assert.False(Player.humanAnimator.GetBool("CarryFlg"));
    }

    [Fact]
    public void AllFourJewelsOpenTheGoal()
    {
        StartStage();
        WalkTo(0f, 7.5f);
        // At z 7.5 not all jewels are taken and the gate stays shut.
        Assert.False(Get<Animator>("GoalGate").GetBool("OpenFlg"));
        WalkTo(0f, 9f);
        // By z 9 all four jewel sounds played and the gate opened.
        Assert.Equal(4, Count("se GetJewel "));
        Assert.True(Get<Animator>("GoalGate").GetBool("OpenFlg"));
    }

    [Fact]
    public void WolfAttacksTheGirlAndSendsHerBack()
    {
        StartStage();
        // The 200-frame limit stops the walk once the wolf has caught her.
        WalkTo(0f, -6f, 200);
        Assert.Equal(1, Count("se Found "));
        Assert.True(WaitFor(() => Pos.magnitude < 0.3f, 200));
        Assert.Equal(1, Count("se Damage "));
    }

    [Fact]
    public void ASlowWolfStillTurnsAtItsPatrolPoints()
    {
        // No countdown wait: the wolf is slowed and its second patrol point moved to z -10.5 at
        // once.
        Engine.StartScene("Stage1");
        WolfController wolf = Get<WolfController>("Wolf");
        wolf.moveSpeed = 0.01f;
        wolf.movePointList[1] = new Vector3(0f, 0f, -10.5f);
        run.Wait(900);
        // After 900 frames the wolf is still near that point, so it turned there instead of
        // passing it.
        Assert.InRange(wolf.transform.position.z, -10.6f, -8.9f);
    }

    [Fact]
    public void WolfLeavesTheFoxAlone()
    {
        StartStage();
        Tap("TransFox");
        run.Wait(60);
        WalkTo(0f, -6f, 200);
        run.Wait(120);
        // The fox draws no Found sound and stays where it walked.
        Assert.Equal(0, Count("se Found "));
        Assert.InRange(Pos.z, -6.2f, -5.8f);
    }

    /// <summary>A registered player runs through the jewels to the goal.</summary>
    void ReachGoal(Action setup = null)
    {
        StartServer();
        // The player is registered on the server and the local save given ID 1 and the same name.
        Post("regist.php", "name", "Alice");
        SaveManager.SaveID(1);
        SaveManager.SaveName("Alice");
        // Setup runs before the stage starts, so it can seed the server or the save.
        if (setup != null) setup();
        StartStage();
        // The straight walk to z 12 passes all jewels and reaches the goal.
        WalkTo(0f, 12f);
        run.Wait(30);
    }

    [Fact]
    public void GoalSavesTheTimeSendsTheScoreAndShowsTheResult()
    {
        ReachGoal();
        Assert.True(Obj("Result").activeInHierarchy);
        Assert.False(Engine.GetObjects().First(o => o.name == "UI").activeSelf);
        float best = SaveManager.LoadBestTime(1);
        // The run takes 3.5 to 5 seconds, saved as the stage 1 best.
        Assert.InRange(best, 3.5f, 5f);
        Assert.Equal(Converter.FloatToTimeStr(best), Text("Score"));
        Assert.Equal(1, SaveManager.LoadClearStage());
        Assert.Equal(1, Count("bgm Result "));
        Assert.Contains("ad", Lines());
        Assert.True(WaitFor(() => Post("get_ranking.php", "stage", "1").StartsWith("Alice,")));
        // The player is held exactly at the goal point.
        Assert.Equal(new Vector3(0f, 0f, 12f), Pos);
    }

    [Fact]
    public void ASlowerFinishKeepsTheBest()
    {
        ReachGoal(() => {
            // A faster best of 2.5 is seeded on the server and in the save.
            Post("update_hi_score.php", "id", "1", "stage", "1", "score", "2.5");
            SaveManager.SaveBestTime(1, 2.5f);
        });
        Assert.Equal(2.5f, SaveManager.LoadBestTime(1));
        Assert.Equal("00:02.50", Text("HiScore"));
        Assert.Matches("^00:0[345]\\.", Text("Score"));
        // Gives any score sent after the slower run time to reach the server before the ranking is
        // read.
        System.Threading.Thread.Sleep(100);
        Assert.StartsWith("Alice,2.5\n", Post("get_ranking.php", "stage", "1"));
    }

    [Fact]
    public void ClearingAnEarlierStageLowersNoProgressAndSelectGoesBack()
    {
        // Progress is already at stage 2 before stage 1 is cleared.
        ReachGoal(() => SaveManager.SaveClearState(2));
        Tap("ResultSelect");
        Assert.True(WaitFor(() => Engine.sceneName == "StageSelect"));
        run.Wait(30);
        Assert.True(Obj("Stage2/Clear").activeInHierarchy);
        // Stage 2 still shows cleared and stage 3 has no lock, so progress was not lowered.
        Assert.False(Engine.GetObjects().Any(o => o.activeInHierarchy && o.name == "Lock" && o.transform.parent.name == "Stage3"));
    }

    [Fact]
    public void AFailedHiScoreSendAsksAndYesSendsAgain()
    {
        // Nothing listens at this address, so the score send fails and the failure dialog appears.
        Scenes.url = NoServerUrl();
        SaveManager.SaveID(1);
        SaveManager.SaveName("Alice");
        StartStage();
        WalkTo(0f, 12f);
        Assert.True(WaitFor(() => DialogManager.CheckShow()));
        Assert.Equal("ハイスコア更新通信失敗", Text("DialogTitle"));

        StartServer();
        Post("regist.php", "name", "Alice");
        // The scene's ConnectManager still holds the dead address, so it is pointed at the new
        // server before retrying.
        Get<ConnectManager>("Connect").url = Scenes.url;
        Tap("DialogYes");
        Assert.True(WaitFor(() => Post("get_ranking.php", "stage", "1").StartsWith("Alice,")));
    }

    [Fact]
    public void ResultOpensTheRankingWithoutChallengeAndRetries()
    {
        ReachGoal();
        WaitFor(() => Post("get_ranking.php", "stage", "1").StartsWith("Alice,"));
        Tap("ResultRanking");
        run.Wait(20);
        Assert.True(Get<RankingWindow>("Ranking").CheckShow());
        Assert.False(Obj("RankingBack").transform.Find("Challenge").gameObject.activeSelf);
        Assert.True(WaitFor(() => Text("RankName1") == "Alice"));
        Tap("RankingClose");
        run.Wait(20);
        Tap("ResultRetry");
        // Retry loads Stage1 again, printing its scene line a second time.
        Assert.True(WaitFor(() => Lines().Count(l => l == "scene Stage1") == 2));
    }

    [Fact]
    public void OptionsSetVolumesPadModeAndEndTheStage()
    {
        StartStage();
        Tap("OptionButton");
        run.Set("BGMSlider", "0.5");
        run.Set("SESlider", "0.25");
        run.Wait(2);
        Assert.Equal(0.5f, Get<AudioSource>("SoundManager/BGM").volume);
        Tap("FreeButton");
        // The new sound volume shows in the printed sound line.
        Assert.Contains("se ButtonEnter 0.25", Lines());
        Assert.Equal(VirtualPadController.Mode.Free, OptionWindow.GetVPMode());
        // Free mode hides the fixed pad image.
        Assert.False(Get<UnityEngine.UI.Image>("PadBase").enabled);
        Tap("OptionClose");
        run.Wait(2);

        // In free mode the pad appears where a finger lands on the left.
        run.Down(1, 400f, 300f);
        run.Move(1, 400f, 400f);
        run.Wait(30);
        run.Up(1);
        // In free mode a finger landing away from the fixed pad point still walks the player
        // forward.
        Assert.True(Pos.z > 1f);
        Tap("OptionButton");
        Tap("FixedButton");
        Assert.Equal(VirtualPadController.Mode.Fixed, OptionWindow.GetVPMode());

        Tap("OptionEnd");
        Assert.Equal("ステージ終了確認", Text("DialogTitle"));
        // The fade runs while the game is paused.
        Assert.Equal(0f, Time.timeScale);
        Tap("DialogYes");
        // Yes on the end dialog leaves the stage for the selection scene.
        Assert.True(WaitFor(() => Engine.sceneName == "StageSelect"));
    }

    [Fact]
    public void TitleOptionsEndTheGameOnceConfirmed()
    {
        SaveManager.SaveName("Alice");
        Engine.StartScene("Title");
        WaitFor(() => ScreenFader.CheckShow());
        Tap("OptionButton");
        Tap("OptionEnd");
        Tap("DialogNo");
        run.Wait(2);
        // No closes the dialog without quitting; only Yes sets the quit flag and prints "quit".
        Assert.False(Engine.quitFlg);
        Tap("OptionEnd");
        Tap("DialogYes");
        run.Wait(2);
        Assert.True(Engine.quitFlg);
        Assert.Contains("quit", Lines());
    }
}
