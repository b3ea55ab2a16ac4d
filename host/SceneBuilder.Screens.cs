// The start (host/), the screens: everything under the one "Canvas", and the managers that drive them, built in code
// since Unity's scene file is not here. Every clickable object has a Button and a unique name; a button's handler is
// on the object itself or above it (the Canvas holds UIController and GUIManager), which is where `click` looks.
// Screens start hidden but the home menu.
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class SceneBuilder
{
    /// <summary>
    /// Builds every screen under one root canvas. The panels are made first; the managers that take
    /// them as fields (UIController, GUIManager, PopupManager) are added afterwards, once the
    /// objects they refer to exist.
    /// </summary>
    static void Screens(Transform prefabs, List<CarSkinInfo> skins)
    {
        // The canvas has no parent, which is what lets Program's root "Canvas" lookup find it.
        var canvasGo = Ui("Canvas", null);
        Transform canvas = canvasGo.transform;

        // Home menu
        var home = Panel<HomeMenuGUI>("HomeMenu", canvas, true);
        Transform h = home.transform;
        Label("Title", h, "DRIFT");
        GoldText(h);
        // Each pair gives a button's object name, which click uses, and its caption. None of these
        // buttons has a handler of its own, so click walks up and reaches HomeMenuGUI on the
        // HomeMenu object.
        foreach (var (name, text) in new[] { ("Play", "PLAY"), ("Stage", "STAGES"), ("Challenge", "MISSIONS"), ("Daily", "DAILY"),
                     ("Shop", "SHOP"), ("Setting", "SETTINGS"), ("Rate", "RATE"), ("MoreGames", "MORE GAMES") })
            Button(name, h, text);
        // Found as a child of the Shop button just made; it starts hidden.
        home.objNoticeShop = Ui("ShopNotice", h.Find("Shop"), false);
        Label("ShopNoticeText", home.objNoticeShop.transform, "A new car for " + Constant.MONEY_RANDOM_CAR + " gems!");
        // Share, RateStore and FreeGems each carry their own handler component, so click finds it
        // on the button before looking at the parents.
        Button("Share", h, "SHARE").gameObject.AddComponent<ShareManager>().shareMessage = "I drift! Can you beat my score?";
        Button("RateStore", h, "RATE ON STORE").gameObject.AddComponent<RateManager>().androidAppStoreUrl = Constant.RATING_URL;
        Button("FreeGems", h, "+" + Constant.REWARD_VIDEO_BONUS + " GEMS (VIDEO)").gameObject.AddComponent<GetCoinsButton>().rewardCoins = Constant.REWARD_VIDEO_BONUS;
        // The settings group starts both inactive and at alpha 0.
        var settings = Ui("Settings", h, false).AddComponent<CanvasGroup>();
        settings.alpha = 0f;
        Set(home, "cgSetting", settings);
        Transform s = settings.transform;
        home.soundOn = Button("SoundOn", s, "SOUND: ON").gameObject;       // clicking "on" turns it off (OnSoundOnClick)
        home.soundOff = Button("SoundOff", s, "SOUND: OFF").gameObject;
        home.musicOn = Button("MusicOn", s, "MUSIC: ON").gameObject;
        home.musicOff = Button("MusicOff", s, "MUSIC: OFF").gameObject;
        home.vibOn = Button("VibrationOn", s, "VIBRATION: ON").gameObject;
        home.vibOff = Button("VibrationOff", s, "VIBRATION: OFF").gameObject;

        // Daily reward
        var dayItem = Ui("DailyDay", prefabs);
        Transform d = dayItem.transform;
        var tick = Ui("Tick", d, false);
        // Only NotClaimed starts visible; the claimed panel, tick, special mark and car icon start
        // hidden.
        Add<UIDailyRewardItem>(dayItem, ("panelClaimed", Ui("Claimed", d, false)), ("panelNotClaimed", Ui("NotClaimed", d)),
            ("textDay", Tmp("DayText", d, "DAY")), ("textGold", Tmp("GoldText", d, "")),
            ("tickAnim", tick.AddComponent<Animator>()), ("objTick", tick),
            ("objSpecialSprite", Ui("Special", d, false)), ("objCarSprite", Ui("CarIcon", d, false)));
        var daily = Panel<DailyRewardGUI>("DailyReward", canvas, false);
        Label("DailyTitle", daily.transform, "DAILY REWARD");
        // Claim and Close start inactive, so click refuses them until the daily screen shows them.
        Set(daily, "objClaimButton", Button("ClaimReward", daily.transform, "CLAIM", false).gameObject);
        Set(daily, "objCloseButton", Button("CloseReward", daily.transform, "CLOSE", false).gameObject);
        Set(daily, "prefabItem", dayItem);
        Set(daily, "transItemContainer", Ui("DailyList", daily.transform).transform);
        Set(daily, "transPoolContainer", Ui("DailyPool", daily.transform, false).transform);

        // Missions: a row template with its three views (progress with Skip, complete with Claim, locked)
        var row = Ui("MissionRow", prefabs, false);
        Transform r = row.transform;
        var progress = Add<MissionItemView_Progress>(Ui("Progress", r));
        var complete = Add<MissionItemView_Complete>(Ui("Complete", r, false));
        var locked = Add<MissionItemView_Locked>(Ui("Locked", r, false));
        (progress.number, progress.progress, progress.reward, progress.desc) = RowTexts(progress.transform);
        (complete.number, complete.progress, complete.reward, complete.desc) = RowTexts(complete.transform);
        locked.number = Label("Number", locked.transform, "");
        // Skip has no handler of its own; click finds one by walking up from it, through
        // MissionItemView_Progress on its parent.
        Button("Skip", progress.transform, "SKIP (200 GEMS)");
        complete.buttonClaim = Button("Claim", complete.transform, "CLAIM").gameObject;
        Label("LockedText", locked.transform, "LOCKED");
        var item = row.AddComponent<MissionItemView>();
        (item.missionItemView_Progress, item.missionItemView_Complete, item.missionItemView_Locked) = (progress, complete, locked);
        var missions = Panel<MissionGUI>("Missions", canvas, false);
        Label("MissionsTitle", missions.transform, "MISSIONS");
        // MissionGUI takes the row's MissionItemView as its template, which links the three views.
        missions.cellItemTemplate = item;
        missions.contentHolder = Ui("MissionList", missions.transform).transform;
        Button("MissionClose", missions.transform, "CLOSE");

        // Stages: a page prefab of 12 stage buttons, dots, waiting points left and right
        var page = Ui("StagePage", prefabs);
        var stageButtons = new StageScrollView_Item_Item[12];
        for (int i = 0; i < 12; i++)
        {
            // Buttons are named StageButton1 to StageButton12 and captioned 1 to 12, so array
            // index i holds stage button i+1.
            var b = Button("StageButton" + (i + 1), page.transform, (i + 1).ToString());
            UIStars stars = Stars("Stars", b.transform);
            // stageText is the Text that Button put on the same object, so it is also the button's
            // caption.
            stageButtons[i] = Add<StageScrollView_Item_Item>(b.gameObject, ("stageBackground", Ui("Unlocked", b.transform).AddComponent<Image>()),
                ("stageText", b.GetComponent<Text>()), ("disableColor", Color.gray), ("rewardObj", Ui("Reward", b.transform, false)), ("stars", stars));
        }
        Add<StageScrollView_Item>(page, ("stageItems", stageButtons));
        var dot = Ui("Dot", prefabs);
        dot.AddComponent<DotItem>().activeObj = Ui("DotActive", dot.transform, false);
        var stageGui = Panel<StageGUI>("StageScreen", canvas, false);
        Transform sg = stageGui.transform;
        var scrollGo = Ui("StageScrollView", sg);
        Transform sv = scrollGo.transform;
        var scroll = scrollGo.AddComponent<StageScrollView>();
        scroll.leftButton = Button("StageLeft", sv, "<");
        scroll.rightButton = Button("StageRight", sv, ">");
        scroll.stageScrollViewItemPrefab = page;
        scroll.stageHolder = Ui("StageHolder", sv).transform;
        scroll.dotItemPrefab = dot;
        scroll.dotsHolder = Ui("DotsHolder", sv).transform;
        scroll.backgroundRect = (RectTransform)Ui("StageBackground", sv).transform;
        // Only the background gets an explicit size; the other rects keep their defaults.
        scroll.backgroundRect.sizeDelta = new Vector2(900f, 1400f);
        scroll.pointRect = (RectTransform)Ui("PointRect", sv).transform;
        // The waiting points sit at x = -2400 and +2400 from the scroll view.
        scroll.leftWaitingPoint = Ui("LeftWaitingPoint", sv, true, -2400f).transform;
        scroll.rightWaitingPoint = Ui("RightWaitingPoint", sv, true, 2400f).transform;
        Set(stageGui, "scrollView", scroll);
        Button("StageBack", sg, "BACK");

        // End of a stage
        var end = Panel<EndStageGUI>("EndStage", canvas, false);
        Transform e = end.transform;
        // The win and lose panels both start hidden. Next sits inside the win panel, so it can be
        // clicked only while that panel shows; Retry and Home hang off the end panel itself.
        var win = Ui("WinPanel", e, false);
        Label("WinText", win.transform, "STAGE CLEAR!");
        UIStars endStars = Stars("EndStars", win.transform);
        var lose = Ui("LosePanel", e, false);
        Label("LoseText", lose.transform, "STAGE FAILED");
        Set(end, "panelWin", win);
        Set(end, "panelLose", lose);
        Set(end, "textGoldReward", Label("GoldReward", win.transform, "0"));
        Set(end, "stars", endStars);
        Set(end, "btnNext", Button("Next", win.transform, "NEXT"));
        Button("Retry", e, "RETRY");
        Button("Home", e, "HOME");

        // In game: score, pause, tutorial; the tap-to-start, pause, tutorial and resume screens
        var inGame = Ui("InGame", canvas, false).AddComponent<InGameGUI>();
        inGame.scoreText = Label("Score", inGame.transform, "0");
        Button("Pause", inGame.transform, "II");
        Button("Tutorial", inGame.transform, "?");
        var preStart = Ui("PreStart", canvas, false);
        // TapToStart's FadeText is not the click handler. PreStart has no component, so click
        // walks on up to UIController and GUIManager on the Canvas.
        Button("TapToStart", preStart.transform, "TAP TO START").gameObject.AddComponent<FadeText>();
        var pause = Ui("PausePanel", canvas, false);
        Label("PauseText", pause.transform, "PAUSED");
        Button("Continue", pause.transform, "CONTINUE");
        // The tutorial panel is itself a button, so a click on it passes up to the Canvas
        // handlers. GUIManager gets its GameObject.
        var tutorial = Button("TutorialPanel", canvas, "Hold the screen near a sling point to swing round it; let go to leave the turn.", false);
        var resume = Ui("ResumeScreen", canvas, false).AddComponent<ResumeGUI>();
        Set(resume, "textCounting", Label("Counting", resume.transform, ""));

        // UIController's panels: game, death (second chance with its fill, reload), level-up, perfect
        var game = Ui("GamePanel", canvas, false);
        GoldText(game.transform);
        var stageLabel = Label("StageLabel", game.transform, "");
        Add<UIStageText>(stageLabel.gameObject, ("lbMain", stageLabel));
        var death = Ui("DeathPanel", canvas, false);
        Label("DeathText", death.transform, "CRASHED!");
        // The second chance button starts hidden, and its fill image is its child. UIController
        // gets both the button and the image.
        var second = Button("SecondChance", death.transform, "SECOND CHANCE", false);
        var fill = Ui("SecondChanceFill", second.transform).AddComponent<Image>();
        Button("Reload", death.transform, "PLAY AGAIN");
        var levelUp = Ui("LevelUpPanel", canvas, false);
        Label("LevelUpText", levelUp.transform, "LEVEL UP! FASTER!");
        var perfect = Ui("PerfectEffect", canvas);
        // UIController and GUIManager share the Canvas object, so every button under the Canvas
        // can reach both. Click tries them in their Components order.
        Add<UIController>(canvasGo, ("_panelGame", game), ("_panelDeath", death), ("_imageFillSecondChance", fill),
            ("_buttonSecondChance", second.gameObject), ("_panelLevelUp", levelUp), ("_levelUpTime", 1.5f),
            ("_timeSecondChance", Constant.CONTINUES_TIME), ("animPrefect", perfect.AddComponent<Animator>()), ("lbPerfect", perfect.AddComponent<TextMeshPro>()));

        // Shop: one item per car skin, a random unlock, back; its own camera, off till the shop shows
        var shop = Panel<ShopHandler>("Shop", canvas, false);
        Transform sh = shop.transform;
        var container = Ui("ShopItems", sh).AddComponent<ShopItemContainer>();
        foreach (CarSkinInfo skin in skins)
        {
            // Named "Car" plus the skin id. Two skins with the same id would give two buttons the
            // same name, told apart only as Name#k.
            var car = Button("Car" + skin.id, container.transform, "CAR " + skin.id);
            Add<ShopItem>(car.gameObject, ("id", skin.id), ("sprite", Ui("CarImage", car.transform).AddComponent<Image>()));
        }
        Button("RandomUnlock", sh, "RANDOM CAR: " + Constant.MONEY_RANDOM_CAR + " GEMS");
        Button("ShopBack", sh, "BACK");
        // The shop camera is a root object at z = -10, outside the Canvas. Its Camera starts
        // disabled, and the ShopCamera component sits on the same object.
        var shopCamGo = Obj("ShopCamera", null, 0f, 0f, -10f);
        shopCamGo.AddComponent<Camera>().enabled = false;
        Set(shop, "itemContainer", container);
        Set(shop, "shopCamera", shopCamGo.AddComponent<ShopCamera>());

        // Popups
        var yesNo = Panel<PopupYesNo>("PopupYesNo", canvas, false);
        yesNo.messageContentLabel = Label("PopupMessageText", yesNo.transform, "");
        // The OK and Cancel labels are the buttons' own caption Texts, so changing them changes
        // what the buttons show.
        yesNo.okLabel = Button("PopupOK", yesNo.transform, "OK").GetComponent<Text>();
        yesNo.cancelLabel = Button("PopupCancel", yesNo.transform, "Cancel").GetComponent<Text>();
        var message = Panel<PopupMessage>("PopupMessage", canvas, false);
        message.messageContent = Label("PopupMessageContent", message.transform, "");
        message.textDismiss = Button("PopupDismiss", message.transform, "OK").GetComponent<Text>();

        Root<PopupManager>("PopupManager", ("popupYesNo", yesNo));
        Add<GUIManager>(canvasGo, ("homeMenuGUI", home), ("dailyRewardGUI", daily), ("missionGUI", missions), ("stageGUI", stageGui),
            ("shopGUI", shop), ("endStageGUI", end), ("resumeGUI", resume), ("inGameGUI", inGame),
            ("preStartGamePanel", preStart), ("tutorialPanel", tutorial.gameObject), ("pausePanel", pause));
        Root<BramerexGameManager>("BramerexGameManager");
        var days = new List<DailyRewardInfo>();
        // dayNum is read before each Add, so the seven days are numbered 0 to 6. Day 3 gives car
        // "15" with no gold and is special; day 6 is special with 500 gold.
        foreach (var (gold, car, special) in new[] { (50, "", false), (100, "", false), (150, "", false), (0, "15", true),
                     (200, "", false), (300, "", false), (500, "", true) })
            days.Add(new DailyRewardInfo { dayNum = days.Count, gold = gold, carName = car, isSpecial = special });
        Root<DailyRewardManager>("DailyRewardManager", ("dailyInfos", days));
    }

    // ---- UI helpers ----------------------------------------------------------------------------------------------

    static GameObject Ui(string name, Transform parent, bool active = true, float x = 0f)
    {
        // Created with a RectTransform. SetParent with worldPositionStays false keeps local
        // values, so x is the offset from the parent. An inactive object is turned off only after
        // it is parented.
        var go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, 0f, 0f);
        if (!active) go.SetActive(false);
        return go;
    }

    static T Panel<T>(string name, Transform parent, bool active) where T : Component => Ui(name, parent, active).AddComponent<T>();

    /// <summary>
    /// The caption is a Text on the same object as the Button, which is why callers fetch labels
    /// with GetComponent&lt;Text&gt;.
    /// </summary>
    static Button Button(string name, Transform parent, string label, bool active = true)
    {
        var go = Ui(name, parent, active);
        go.AddComponent<Text>().text = label;
        return go.AddComponent<Button>();
    }

    /// <summary>
    /// Labels are always created active; only their parents decide whether they show.
    /// </summary>
    static Text Label(string name, Transform parent, string text)
    {
        var t = Ui(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static TextMeshProUGUI Tmp(string name, Transform parent, string text)
    {
        var t = Ui(name, parent).AddComponent<TextMeshProUGUI>();
        t.text = text;
        return t;
    }

    /// <summary>
    /// Built in the order Number, ProgressText, RewardText, DescText to match the tuple targets
    /// number, progress, reward, desc.
    /// </summary>
    static (Text, Text, Text, Text) RowTexts(Transform t) =>
        (Label("Number", t, ""), Label("ProgressText", t, ""), Label("RewardText", t, ""), Label("DescText", t, ""));

    /// <summary>A star display: sprites for 0 to 3 stars and the Image that shows one.</summary>
    static UIStars Stars(string name, Transform parent)
    {
        var stars = Ui(name, parent).AddComponent<UIStars>();
        // Index k holds the sprite for k stars.
        stars.stars = new[] { Sprite.Create("stars_0"), Sprite.Create("stars_1"), Sprite.Create("stars_2"), Sprite.Create("stars_3") };
        stars.starSprite = Ui(name + "Image", stars.transform).AddComponent<Image>();
        return stars;
    }

    static void GoldText(Transform parent)
    {
        // Both the home menu and the game panel get an object named "Gems". When both are active
        // at once, click tells them apart by path, such as "HomeMenu/Gems".
        var gems = Ui("Gems", parent);
        Add<UIGoldText>(gems, ("textGold", Tmp("GemsText", gems.transform, "0")));
    }
}
