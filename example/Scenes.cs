// The scenes, as the engine's scene files would hold them: each builds its objects and wires the scripts' fields.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>The game server's base address: GAME_SERVER, else port 8080 of this machine.</summary>
    public static string url = Environment.GetEnvironmentVariable("GAME_SERVER") ?? "http://127.0.0.1:8080/";

    /// <summary>
    /// Registers every scene builder by name; the four stage names share one builder, which reads
    /// its stage number back from the scene name.
    /// </summary>
    public static void AddAll()
    {
        // Buttons read the touches first and the dialog closes last, as the project's execution order sets.
        Engine.executionOrder[typeof(SimpleButton)] = -1;
        Engine.executionOrder[typeof(DialogManager)] = 1;
        Engine.AddScene("Bradanor", LogoScene);
        Engine.AddScene("Register", RegisterScene);
        Engine.AddScene("Title", TitleScene);
        Engine.AddScene("StageSelect", StageSelectScene);
        for (int i = 1; i <= 4; i++) Engine.AddScene("Stage" + i, StageScene);
    }

    static GameObject Obj(string name, Transform parent, Vector3 pos)
    {
        // The parent is set before the position, and the position is in world space, so pos is
        // where the object ends up whatever its parent.
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent);
        go.transform.position = pos;
        return go;
    }

    /// <summary>A UI object at screen pixels.</summary>
    static GameObject UI(string name, Transform parent, float x, float y, float w, float h)
    {
        // The RectTransform is added at construction so the cast below holds.
        GameObject go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent);
        // Pixels match the 1280 by 720 canvas centred at (640, 360), so (640, 360) is the middle
        // of the screen.
        go.transform.position = new Vector3(x, y, 0f);
        ((RectTransform)go.transform).sizeDelta = new Vector2(w, h);
        return go;
    }

    /// <summary>Blank art: a sprite of the image's width.</summary>
    static Image Img(string name, Transform parent, float x, float y, float w, float h)
    {
        Image image = UI(name, parent, x, y, w, h).AddComponent<Image>();
        image.sprite = new Sprite { texture = new Texture2D((int)w, (int)h) };
        return image;
    }

    static Text Txt(string name, Transform parent, float x, float y)
    {
        // Every text box is 400 by 60 pixels whatever it holds.
        return UI(name, parent, x, y, 400f, 60f).AddComponent<Text>();
    }

    static SimpleButton Btn(string name, Transform parent, float x, float y, float w = 160f, float h = 80f)
    {
        Image image = Img(name, parent, x, y, w, h);
        SimpleButton button = image.gameObject.AddComponent<SimpleButton>();
        // The button is wired to the very Image it sits on.
        button.image = image;
        return button;
    }

    static Transform Canvas(string name)
    {
        // Each call makes a new root canvas covering the full 1280 by 720 screen.
        GameObject go = UI(name, null, 640f, 360f, 1280f, 720f);
        go.AddComponent<Canvas>();
        return go.transform;
    }

    /// <summary>A private serialized field, as the scene file sets it.</summary>
    static void Serialize(object target, string field, object value)
    {
        // Instance fields of any access match; a field name that isn't found leaves f null, and
        // SetValue then throws.
        FieldInfo f = target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
        // A string goes into an enum field by member name, as "GameEnd" for endButtonMode; other
        // values, such as the float for showSpeed, are set unchanged.
        f.SetValue(target, value is string s && f.FieldType.IsEnum ? Enum.Parse(f.FieldType, s) : value);
    }

    static ConnectManager Connect()
    {
        // Every call builds a new root object and reads url at that moment.
        ConnectManager connect = Obj("Connect", null, Vector3.zero).AddComponent<ConnectManager>();
        connect.url = url;
        return connect;
    }

    /// <summary>What every scene holds: the sound manager, the dialog, and the fader drawn over all.</summary>
    static void Common()
    {
        // BGM and SE become children before SoundManager is added.
        GameObject sound = Obj("SoundManager", null, Vector3.zero);
        Obj("BGM", sound.transform, Vector3.zero).AddComponent<AudioSource>();
        Obj("SE", sound.transform, Vector3.zero).AddComponent<AudioSource>();
        sound.AddComponent<SoundManager>();

        // The zero-size Dialog object only groups the window; everything visible hangs under the
        // window, so DialogManager.Awake hides it all by deactivating that one image.
        DialogManager dialog = UI("Dialog", Canvas("DialogCanvas"), 640f, 360f, 0f, 0f).AddComponent<DialogManager>();
        dialog.windowImage = Img("DialogWindow", dialog.transform, 640f, 360f, 700f, 400f);
        Transform w = dialog.windowImage.transform;
        dialog.titleText = Txt("DialogTitle", w, 640f, 500f);
        dialog.messageText = Txt("DialogMessage", w, 640f, 380f);
        dialog.okButton = Btn("DialogOK", w, 640f, 240f);
        // Yes and No sit 120 pixels either side of OK's x of 640.
        dialog.yesButton = Btn("DialogYes", w, 520f, 240f);
        dialog.noButton = Btn("DialogNo", w, 760f, 240f);

        Image fader = Img("Fader", Canvas("FadeCanvas"), 640f, 360f, 1280f, 720f);
        // The fader starts opaque black.
        fader.color = Color.black;
        fader.gameObject.AddComponent<ScreenFader>();
    }

    /// <summary>The options window, closed; its option button belongs to the scene.</summary>
    static OptionWindow Options(Transform canvas, SimpleButton optionButton, string endMode, VirtualPadController vpCont)
    {
        // As with the dialog, the component sits on a zero-size parent and the parts go under the
        // full-screen back image, which is switched off at the end so the window starts closed
        // while OptionWindow itself stays active.
        OptionWindow option = UI("Option", canvas, 640f, 360f, 0f, 0f).AddComponent<OptionWindow>();
        // Resolved by name through Serialize, as "GameEnd" or "StageEnd".
        Serialize(option, "endButtonMode", endMode);
        option.optionButton = optionButton;
        option.vpCont = vpCont;
        option.backImage = Img("OptionBack", option.transform, 640f, 360f, 1280f, 720f);
        Transform b = option.backImage.transform;
        option.topWindow = Img("OptionTop", b, 640f, 600f, 800f, 120f);
        option.backButton = Btn("OptionClose", b, 1000f, 600f, 120f, 80f);
        option.endButton = Btn("OptionEnd", b, 640f, 140f, 300f, 80f);
        option.bgmSlider = UI("BGMSlider", b, 640f, 480f, 600f, 40f).AddComponent<Slider>();
        option.seSlider = UI("SESlider", b, 640f, 400f, 600f, 40f).AddComponent<Slider>();
        // Each hider image has the same place and size as the mode button in its column.
        option.fixedButton = Btn("FixedButton", b, 500f, 280f);
        option.freeButton = Btn("FreeButton", b, 780f, 280f);
        option.fixedHiderImage = Img("FixedHider", b, 500f, 280f, 160f, 80f);
        option.freeHiderImage = Img("FreeHider", b, 780f, 280f, 160f, 80f);
        option.backImage.gameObject.SetActive(false);
        return option;
    }

    /// <summary>The ranking window, closed.</summary>
    static RankingWindow Ranking(Transform canvas, StageButton[] stageButtons, ConnectManager connect)
    {
        // Built like the options window: the component on a zero-size parent, the parts under a
        // full-screen back image.
        RankingWindow ranking = UI("Ranking", canvas, 640f, 360f, 0f, 0f).AddComponent<RankingWindow>();
        ranking.stageButton = stageButtons;
        ranking.connect = connect;
        ranking.backImage = Img("RankingBack", ranking.transform, 640f, 360f, 1280f, 720f);
        Transform b = ranking.backImage.transform;
        ranking.windowImage = Img("RankingWindow", b, 640f, 360f, 800f, 560f);
        ranking.rollImage = new Image[4];
        // The four roll images share one spot, (640, 620).
        for (int i = 0; i < 4; i++) ranking.rollImage[i] = Img("Roll" + (i + 1), b, 640f, 620f, 800f, 60f);
        ranking.clothButton = Btn("RankingClose", b, 960f, 580f, 100f, 80f);
        ranking.challengeButton = Btn("Challenge", b, 640f, 130f, 300f, 80f);
        ranking.myName = Txt("MyName", b, 500f, 200f);
        ranking.myTime = Txt("MyTime", b, 800f, 200f);
        ranking.rankerName = new Text[5];
        ranking.rankerTime = new Text[5];
        for (int i = 0; i < 5; i++) {
            // Rows step 50 pixels down, from y 500 for the first to 300 for the fifth.
            ranking.rankerName[i] = Txt("RankName" + (i + 1), b, 500f, 500f - i * 50f);
            ranking.rankerTime[i] = Txt("RankTime" + (i + 1), b, 800f, 500f - i * 50f);
        }
        return ranking;
    }

    public static void LogoScene()
    {
        // The Bradanor component sits on the 400 by 400 logo image in the middle of the screen.
        Img("Logo", Canvas("Canvas"), 640f, 360f, 400f, 400f).gameObject.AddComponent<Bradanor>();
        Common();
    }

    public static void RegisterScene()
    {
        Transform canvas = Canvas("Canvas");
        Register register = canvas.gameObject.AddComponent<Register>();
        register.inputField = UI("NameInput", canvas, 640f, 400f, 600f, 80f).AddComponent<InputField>();
        register.registerButton = Btn("RegisterButton", canvas, 640f, 250f, 300f, 100f);
        Common();
    }

    public static void TitleScene()
    {
        Transform canvas = Canvas("Canvas");
        Title title = canvas.gameObject.AddComponent<Title>();
        title.userText = Txt("UserName", canvas, 640f, 200f);
        title.touchText = Img("TouchStart", canvas, 640f, 300f, 400f, 60f);
        title.connect = Connect();
        // The title's option window takes end mode "GameEnd" and no pad, so vpCont is null.
        title.optionWindow = Options(canvas, Btn("OptionButton", canvas, 1210f, 650f, 80f, 80f), "GameEnd", null);

        // The petal is a prefab: kept outside the scene's active objects.
        GameObject prefabs = Obj("Prefabs", null, Vector3.zero);
        // Under an inactive root the petal template is not active in the hierarchy, so Look skips
        // it.
        prefabs.SetActive(false);
        PetalManager petals = UI("Petals", canvas, 640f, 720f, 1280f, 720f).AddComponent<PetalManager>();
        petals.originPetal = Img("Petal", prefabs.transform, 0f, 0f, 40f, 40f);
        Common();
    }

    public static void StageSelectScene()
    {
        Transform canvas = Canvas("Canvas");
        StageSelect select = canvas.gameObject.AddComponent<StageSelect>();
        select.shineImage = Img("Shine", canvas, 640f, 360f, 600f, 600f);
        select.cloudImage = new Image[] { Img("Cloud1", canvas, 300f, 600f, 300f, 100f), Img("Cloud2", canvas, 980f, 560f, 300f, 100f) };
        select.backButton = Btn("BackButton", canvas, 100f, 650f, 120f, 80f);
        StageButton[] buttons = new StageButton[4];
        for (int i = 0; i < 4; i++) {
            // Buttons sit at x 250, 510, 770 and 1030.
            float x = 250f + i * 260f;
            buttons[i] = UI("Stage" + (i + 1), canvas, x, 360f, 200f, 200f).AddComponent<StageButton>();
            buttons[i].stageID = i + 1;
            // Open, Clear and Lock are stacked at the same place and size under each stage button.
            buttons[i].openButton = Btn("Open", buttons[i].transform, x, 360f, 200f, 200f);
            buttons[i].clearButton = Btn("Clear", buttons[i].transform, x, 360f, 200f, 200f);
            buttons[i].closeImage = Img("Lock", buttons[i].transform, x, 360f, 200f, 200f);
        }
        // The ranking window reuses these stage buttons and gets a ConnectManager of its own.
        select.rankingWindow = Ranking(canvas, buttons, Connect());
        // Common runs last in every scene, after the scene's own canvas.
        Common();
    }
}
