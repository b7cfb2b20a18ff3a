using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : Play
{
    [Fact]
    public void LogoGoesToRegisterFirstThenToTitle()
    {
        Engine.StartScene("Bradanor");
        // With no saved name, the logo scene has to end on Register. The logo's scale is checked
        // midway, before the scene moves on.
        run.Wait(150);
        Assert.True(Obj("Logo").transform.localScale.x > 0.5f);
        Assert.True(WaitFor(() => Engine.sceneName != "Bradanor"));
        Assert.Equal("Register", Engine.sceneName);

        // The name is saved before the second StartScene, so that run has to lead to Title.
        SaveManager.SaveName("Alice");
        Engine.StartScene("Bradanor");
        Assert.True(WaitFor(() => Engine.sceneName != "Bradanor"));
        Assert.Equal("Title", Engine.sceneName);
    }

    [Fact]
    public void RegisterRefusesSpamAndSavesDefaultName()
    {
        Engine.StartScene("Register");
        run.Wait(30);
        // "admin" must be refused: a dialog opens with an error title and no name is saved. An
        // empty name then falls back to the default name and leads on to Title.
        run.Set("NameInput", "admin");
        Tap("RegisterButton");
        Assert.True(DialogManager.CheckShow());
        Assert.Equal("入力名エラー！", Text("DialogTitle"));
        Assert.False(SaveManager.CheckName());

        Tap("DialogOK");
        Assert.False(DialogManager.CheckShow());
        run.Set("NameInput", "");
        Tap("RegisterButton");
        Assert.Equal("妖狐ちゃん", SaveManager.LoadName());
        Assert.True(WaitFor(() => Engine.sceneName == "Title"));
    }

    [Fact]
    public void TitleRegistersFetchesAndOpensStageSelect()
    {
        StartServer();
        SaveManager.SaveName("Alice");
        Engine.StartScene("Title");
        // The tap comes only after the fader reports shown, so the title can take input.
        Assert.True(WaitFor(() => ScreenFader.CheckShow()));
        Assert.Equal("Alice", Text("UserName"));
        run.Tap(640f, 400f);
        Assert.True(WaitFor(() => Engine.sceneName == "StageSelect"));
        // On a freshly started server the first registration gets ID 1. LoadBestTime gives -1 for
        // a stage that has no record.
        Assert.Equal(1, SaveManager.LoadID());
        Assert.Equal("Alice", SaveManager.LoadName());
        Assert.Equal(-1f, SaveManager.LoadBestTime(1));
    }

    [Fact]
    public void TitleSavesTheBestTimesTheServerHoldsForTheSavedId()
    {
        StartServer();
        // The Post calls register Alice as ID 1 and give her 42.5 on stage 2. Title must copy that
        // server time into the local save for the saved ID.
        Post("regist.php", "name", "Alice");
        Post("update_hi_score.php", "id", "1", "stage", "2", "score", "42.5");
        SaveManager.SaveName("Alice");
        SaveManager.SaveID(1);
        Engine.StartScene("Title");
        WaitFor(() => ScreenFader.CheckShow());
        run.Tap(640f, 400f);
        Assert.True(WaitFor(() => Engine.sceneName == "StageSelect"));
        Assert.Equal(42.5f, SaveManager.LoadBestTime(2));
    }

    [Fact]
    public void TitleOptionButtonCountsOnlyAReleaseOnIt()
    {
        StartServer();
        SaveManager.SaveName("Alice");
        Engine.StartScene("Title");
        WaitFor(() => ScreenFader.CheckShow());
        Tap("OptionButton");
        run.Wait(30);
        Assert.True(Get<Title>("Canvas").optionWindow.CheckShow());
        // Opening the option window must log no ButtonAction sound.
        Assert.Equal(0, Count("se ButtonAction "));

        Engine.StartScene("Title");
        WaitFor(() => ScreenFader.CheckShow());
        int enter = Count("se ButtonEnter ");
        // Finger 1 presses on the option button, then moves to the centre and lifts. The window
        // must stay closed and the scene still moves on. The ButtonEnter count must not change
        // from the value taken before the press.
        run.Down(1, 1210f, 650f);
        run.Move(1, 640f, 400f);
        run.Up(1);
        Assert.False(Get<Title>("Canvas").optionWindow.CheckShow());
        Assert.True(WaitFor(() => Engine.sceneName == "StageSelect"));
        Assert.Equal(enter, Count("se ButtonEnter "));
    }

    [Fact]
    public void TitleOffersRetryWhenTheServerIsDown()
    {
        Scenes.url = NoServerUrl();
        SaveManager.SaveName("Alice");
        Engine.StartScene("Title");
        WaitFor(() => ScreenFader.CheckShow());
        run.Tap(640f, 400f);
        Assert.True(WaitFor(() => DialogManager.CheckShow()));
        Assert.Equal("ユーザ登録通信失敗", Text("DialogTitle"));

        StartServer();
        // The test copies Scenes.url, set again by StartServer, onto the Connect object before
        // DialogYes retries the registration.
        Get<ConnectManager>("Connect").url = Scenes.url;
        Tap("DialogYes");
        Assert.True(WaitFor(() => Engine.sceneName == "StageSelect"));
        Assert.True(SaveManager.CheckID());
    }

    [Fact]
    public void TitleSendsAnIdTheServerLacksBackToRegister()
    {
        StartServer();
        SaveManager.SaveName("Alice");
        // ID 42 was never registered on this fresh server, so Title shows the lost-data dialog and
        // OK goes back to Register.
        SaveManager.SaveID(42);
        Engine.StartScene("Title");
        WaitFor(() => ScreenFader.CheckShow());
        run.Tap(640f, 400f);
        Assert.True(WaitFor(() => DialogManager.CheckShow()));
        Assert.Equal("データ消失", Text("DialogTitle"));
        Tap("DialogOK");
        Assert.True(WaitFor(() => Engine.sceneName == "Register"));
    }

    [Fact]
    public void StageSelectShowsProgressAndGoesBack()
    {
        // A clear state of 1 means stage 1 is cleared, stage 2 is open, and stages 3 and 4 are
        // locked.
        SaveManager.SaveClearState(1);
        Engine.StartScene("StageSelect");
        run.Wait(30);
        Assert.True(Obj("Stage1/Clear").activeInHierarchy);
        Assert.True(Obj("Stage2/Open").activeInHierarchy);
        Assert.True(Obj("Stage3/Lock").activeInHierarchy);
        Assert.True(Obj("Stage4/Lock").activeInHierarchy);

        // A locked stage answers no tap.
        Tap("Stage3/Open");
        Assert.False(Get<RankingWindow>("Ranking").CheckShow());
        Tap("BackButton");
        Assert.True(WaitFor(() => Engine.sceneName == "Title"));
    }

    [Fact]
    public void RankingShowsTopFiveAndChallengeLoadsTheStage()
    {
        StartServer();
        Post("regist.php", "name", "Bob");
        Post("regist.php", "name", "Carol");
        // Bob (ID 1) has 80.25 and Carol (ID 2) has 70 on stage 1, so Carol ranks first with
        // 01:10.00, Bob second, and the third row shows no record. MyTime comes from the local
        // best time: 75.5 s reads 01:15.50.
        Post("update_hi_score.php", "id", "1", "stage", "1", "score", "80.25");
        Post("update_hi_score.php", "id", "2", "stage", "1", "score", "70");
        SaveManager.SaveName("Alice");
        SaveManager.SaveBestTime(1, 75.5f);
        Engine.StartScene("StageSelect");
        run.Wait(30);
        Tap("Stage1/Open");
        Assert.True(WaitFor(() => Text("RankName1") == "Carol"));
        Assert.Equal("01:10.00", Text("RankTime1"));
        Assert.Equal("Bob", Text("RankName2"));
        Assert.Equal("記録無し", Text("RankTime3"));
        Assert.Equal("01:15.50", Text("MyTime"));
        Assert.Equal("Alice", Text("MyName"));
        // The window gets 20 frames before the close tap. After closing, the stage is reopened and
        // waited on again before Challenge.
        run.Wait(20);

        Tap("RankingClose");
        Assert.True(WaitFor(() => !Get<RankingWindow>("Ranking").CheckShow(), 30));
        Tap("Stage1/Open");
        run.Wait(20);
        Tap("Challenge");
        Assert.True(WaitFor(() => Engine.sceneName == "Stage1"));
    }

    [Fact]
    public void AFailedRankingFetchNotifiesAndTheStageCanStillBeChallenged()
    {
        // With no server the ranking fetch fails with a notice. After OK, Challenge must still
        // load Stage1.
        Scenes.url = NoServerUrl();
        Engine.StartScene("StageSelect");
        run.Wait(30);
        Tap("Stage1/Open");
        Assert.True(WaitFor(() => DialogManager.CheckShow()));
        Assert.Equal("ランキング取得通信失敗通知", Text("DialogTitle"));
        Tap("DialogOK");
        run.Wait(20);
        Tap("Challenge");
        Assert.True(WaitFor(() => Engine.sceneName == "Stage1"));
    }

    [Fact]
    public void PetalsFallOnTheTitle()
    {
        SaveManager.SaveName("Alice");
        Engine.StartScene("Title");
        run.Wait(200);
        Transform petals = Obj("Petals").transform;
        // At least two petals must exist after 200 frames, and the first must move down within 10
        // more. After 1200 frames the count must stay between 1 and 10.
        Assert.True(petals.childCount >= 2);
        float y = petals.GetChild(0).position.y;
        run.Wait(10);
        Assert.True(petals.GetChild(0).position.y < y);
        run.Wait(1200);
        Assert.InRange(petals.childCount, 1, 10);
    }

    [Fact]
    public void ButtonBelongsToTheFingerThatBeganOnItAndIsSilentWhileDisabled()
    {
        Engine.StartScene("Register");
        run.Wait(2);
        SimpleButton button = Get<SimpleButton>("RegisterButton");
        // A touch that begins off the button and slides onto it never belongs to it.
        run.Down(1, 100f, 100f);
        run.Move(1, 640f, 250f);
        Assert.Null(button.GetMyTouchPhase());
        run.Up(1);

        // A touch that begins on the button stays its own after moving away. Disabling the button
        // clears the phase within a frame. Re-enabling it does not bring that finger back, so its
        // release still reads null.
        run.Down(2, 640f, 250f);
        Assert.Equal(TouchPhase.Began, button.GetMyTouchPhase());
        run.Move(2, 100f, 100f);
        Assert.Equal(TouchPhase.Moved, button.GetMyTouchPhase());
        button.SetButtonEnable(false);
        run.Wait(1);
        Assert.Null(button.GetMyTouchPhase());
        button.SetButtonEnable(true);
        run.Up(2);
        Assert.Null(button.GetMyTouchPhase());

        // A clean press and release reads Ended for one frame only.
        run.Down(3, 640f, 250f);
        run.Up(3);
        Assert.Equal(TouchPhase.Ended, button.GetMyTouchPhase());
        run.Wait(1);
        Assert.Null(button.GetMyTouchPhase());
    }

    [Fact]
    public void DialogResultIsReadOnceUnderItsOwnTitle()
    {
        Engine.StartScene("Register");
        run.Wait(2);
        DialogManager.Show(DialogManager.Mode.Select, "A", "?");
        // Select mode hides the OK button.
        Assert.False(Obj("DialogWindow").transform.Find("DialogOK").gameObject.activeSelf);
        Tap("DialogNo");
        Assert.False(DialogManager.CheckShow());
        // Asking under another title gives Null and leaves the answer in place. The right title
        // gets SelectNo once, then Null.
        Assert.Equal(DialogManager.Result.Null, DialogManager.GetResult("B"));
        Assert.Equal(DialogManager.Result.SelectNo, DialogManager.GetResult("A"));
        Assert.Equal(DialogManager.Result.Null, DialogManager.GetResult("A"));
    }

    [Fact]
    public void ConnectHandsTheNewestAnswerAndEachFailureOnce()
    {
        StartServer();
        Post("regist.php", "name", "Bob");
        Post("regist.php", "name", "Carol");
        // Bob's score is on stage 1 and Carol's on stage 2. So a first cell of "Carol" shows that
        // the second, newer request's answer is the one handed over.
        Post("update_hi_score.php", "id", "1", "stage", "1", "score", "80");
        Post("update_hi_score.php", "id", "2", "stage", "2", "score", "70");
        ConnectManager connect = new GameObject("Connect").AddComponent<ConnectManager>();
        connect.url = Scenes.url;
        connect.Request("get_ranking.php", new System.Collections.Generic.Dictionary<string, string> { { "stage", "1" } });
        connect.Request("get_ranking.php", new System.Collections.Generic.Dictionary<string, string> { { "stage", "2" } });
        CSVData data = null;
        // Polls for up to 500 × 10 ms, about 5 s.
        for (int i = 0; i < 500 && data == null; i++) {
            System.Threading.Thread.Sleep(10);
            data = connect.GetResponse("get_ranking.php");
        }
        Assert.Equal("Carol", data.GetString(0, 0));
        // Row 5 lies past the data, so GetString gives null.
        Assert.Null(data.GetString(5, 0));
        System.Threading.Thread.Sleep(100);
        // The older stage 1 answer must not arrive later either.
        Assert.Null(connect.GetResponse("get_ranking.php"));

        var form = new System.Collections.Generic.Dictionary<string, string> { { "name", "Alice" } };
        connect.url = NoServerUrl();
        connect.Request("regist.php", form);
        bool failFlg = false;
        for (int i = 0; i < 500 && !failFlg; i++) {
            System.Threading.Thread.Sleep(10);
            failFlg = connect.CheckConnectFail("regist.php");
        }
        Assert.True(failFlg);
        // A failure reads true once and is then consumed.
        Assert.False(connect.CheckConnectFail("regist.php"));
    }
}
