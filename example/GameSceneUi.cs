/*
 * Builds the UI under one canvas. It first adds the advert and more-games managers, then each
 * screen with its buttons, animation events and manager fields, and last the groups that say which
 * screens each EScreenType shows. AddScreen records every screen in ms_tBaseScreens, Group files
 * each set in ms_tGroups, and both are handed to UI_Controller at the end. Buttons switch screens
 * through a delegate that looks the group up when clicked, so they can be wired before any group
 * exists. Managers declared early and filled later are reached through lambdas for the same
 * reason.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static SceneBuilder;

/// <summary>
/// The scene's UI: one canvas with the screens, the screen groups each EScreenType switches to, and
/// the buttons and animation events wired to the public methods that nothing in the code calls.
/// </summary>
public static partial class GameScene
{
    /// <summary>
    /// Holds every screen made through AddScreen, in creation order. BuildUi resets it first and
    /// hands it to UI_Controller as m_tCanvasScreens.
    /// </summary>
    static List<UI_ActivateBaseScreen> ms_tBaseScreens;

    /// <summary>
    /// Adds a base screen under the given parent and records it. An animator passed in, as for the
    /// wheel, is another object's rather than the screen's own. Needs ms_tBaseScreens to be set,
    /// which BuildUi does before its first call.
    /// </summary>
    static UI_ActivateBaseScreen AddScreen(Transform i_tCanvas, string i_sName, Animator i_tAnimator = null)
    {
        UI_ActivateBaseScreen tScreen = Add<UI_ActivateBaseScreen>(i_tCanvas, i_sName, t => t.m_tAnimator = i_tAnimator);
        ms_tBaseScreens.Add(tScreen);
        return tScreen;
    }

    /// <summary>
    /// Makes one UI_ActivateScreens object named after the type and stores it under that type. A
    /// second call for the same type replaces the stored entry.
    /// </summary>
    static void Group(Transform i_tParent, EScreenType i_eType, params UI_ActivateBaseScreen[] i_tScreens)
    {
        ms_tGroups[i_eType] = Add<UI_ActivateScreens>(i_tParent, i_eType.ToString(), t => t.m_tBaseScreens = i_tScreens);
    }

    /// <summary>
    /// Attaches DebugDisable to the component's GameObject. Used here for the debug coin and debug
    /// mission buttons.
    /// </summary>
    static void DebugOnly(Component i_tComponent) { Add<DebugDisable>(i_tComponent.gameObject); }

    static void BuildUi(Options i_tOptions, StoreManager i_tStore, List<UI_HorseProperties> i_tCards)
    {
        // Both collections are recreated on every call, so a second BuildUi starts from empty
        // collections.
        ms_tBaseScreens = new List<UI_ActivateBaseScreen>();
        ms_tGroups = new Dictionary<EScreenType, UI_ActivateScreens>();

        AdvertManager tAdverts = Add<AdvertManager>(null, "Adverts", t =>
        {
            t.m_eAdPosition = GoogleMobileAds.Api.AdPosition.Bottom;
            t.m_sNoAdsIapName = "no_ads";
            t.m_fBannerDelay = 1f;
            t.m_tBannerAdShowingEvent = new AdvertManager.BannerAdEvent();
            t.m_tBannerAdHiddenEvent = new AdvertManager.BannerAdEvent();
        });
        Transform tProviders = tAdverts.transform;
        // Each provider is pointed at its own probability, interstitial and reward setting keys,
        // all of which SetSettings declares.
        tAdverts.m_tAdvertProviders = new AdvertProvider[]
        {
            Add<TapdaqProvider>(tProviders, "Tapdaq", t => { t.m_eProbabilitySetting = EFloatSetting.TapdaqProbability; t.m_eInterstitialSetting = EBoolSetting.TapdaqInterstitials; t.m_eRewardSetting = EBoolSetting.TapdaqRewards; }),
            Add<FuseProvider>(tProviders, "Fuse", t => { t.m_eProbabilitySetting = EFloatSetting.FuseProbability; t.m_eInterstitialSetting = EBoolSetting.FuseInterstitials; t.m_eRewardSetting = EBoolSetting.FuseRewards; }),
            Add<GetMoreGamesProvider>(tProviders, "GetMoreGames", t => { t.m_eProbabilitySetting = EFloatSetting.GetMoreGamesProbability; t.m_eInterstitialSetting = EBoolSetting.GetMoreGamesInterstitials; t.m_eRewardSetting = EBoolSetting.GetMoreGamesRewards; }),
        };
        // Two games are listed. The MoreGame1 and MoreGame2 buttons built later pass OpenGame the
        // indices 0 and 1.
        GetMoreGamesManager tMoreGames = Add<GetMoreGamesManager>(null, "MoreGames", t => t.m_tGames = new[]
        {
            new GetMoreGamesManager.TGame { m_sName = "Pony Puzzle", m_sUrl = "https://play.example.com/store/apps/details?id=com.studio.ponypuzzle" },
            new GetMoreGamesManager.TGame { m_sName = "Hay Hopper", m_sUrl = "https://play.example.com/store/apps/details?id=com.studio.hayhopper" },
        });

        GameObject tCanvasObject = Root("Canvas", true);
        // Right after this line the canvas rect is fixed at 1080 by 1920, whatever Width and
        // Height Options gave.
        Transform tCanvas = tCanvasObject.transform;
        ((RectTransform)tCanvas).sizeDelta = new Vector2(1080f, 1920f);
        ms_tCanvas = Add<Canvas>(tCanvasObject);
        // UI_Controller gets the managers built below through its m_t fields, and it receives the
        // screens and groups at the end.
        UI_Controller tUi = Add<UI_Controller>(tCanvasObject, t => { t.m_iNumParticles = 30; t.m_tCanvas = ms_tCanvas; t.m_bShowAdOnLaunch = true; });
        UI_ScreenManager tScreens = Add<UI_ScreenManager>(tCanvasObject, t =>
        {
            t.m_sStartingScenes = new string[0];
            t.m_bOnlyStartOnce = true;
            t.m_bDebug = true;
        });
        // Looks the group up when it runs, not when it is made. Every screen-switching button goes
        // through it. Running it before the Group calls at the end would find no entry and throw.
        System.Action<EScreenType> Switch = e => tScreens.SwitchScreens(ms_tGroups[e]);

        // Title
        Animator tTitleAnimator = null;
        UI_ActivateBaseScreen tTitle = AddScreen(tCanvas, "TitleScreen");
        // Idle checks the daily reward. Show activates the screen and disables the buttons at 0,
        // then enables them at 0.3 s, its end, so nothing can be pressed during the animation.
        // Hide deactivates the screen at its end.
        tTitleAnimator = AddAnimator(tTitle.gameObject,
            Clip("Idle", 0.1f, false, (0f, "CheckDisplayDailyReward", 0)),
            Clip("Show", 0.3f, false, (0f, "SetActive", 0), (0f, "DisableButtons", 0), (0.3f, "EnableButtons", 0)),
            Clip("Hide", 0.3f, false, (0.3f, "SetInactive", 0)));
        UI_DailyRewardManager tDaily = Add<UI_DailyRewardManager>(tTitle.gameObject);
        // Declared now and assigned when the game screen is built further down.
        UI_TutorialManager tTutorial = null;
        // The listeners are given in this order: switch to the race group, reset, reset the best
        // score, then start the game.
        AddButton(tTitle.transform, "Start", () => Switch(EScreenType.CoreGame), tUi.ResetStuff, tUi.ResetBestScore, tUi.StartGame);
        // Still null at this point. The Store button therefore uses a lambda that reads the
        // variable at click time; a method group would bind now against null.
        UI_CharacterStoreManager tStore = null;
        AddButton(tTitle.transform, "Store", () => Switch(EScreenType.CharacterStore), () => tStore.HidePlayers());
        AddButton(tTitle.transform, "Options", () => Switch(EScreenType.Options));
        AddButton(tTitle.transform, "Leaderboards", tUi.ShowLeaderboards);
        Button tNoAds = AddButton(tTitle.transform, "NoAds", tUi.PurchaseNoAds);
        GameObject tDailyPanel = Child(tTitle.transform, "DailyRewardPanel");
        // The DailyReward button here and WheelClose on the wheel both call TriggerScreen.
        Button tOpenWheel = AddButton(tDailyPanel.transform, "DailyReward", tDaily.TriggerScreen);
        Text tTimer = AddText(tDailyPanel.transform, "DailyRewardTimer");

        // The wheel shows over the title, animated by the title's animator so its events reach the manager.
        UI_ActivateBaseScreen tWheel = AddScreen(tTitle.transform, "WheelScreen", tTitleAnimator);
        RectTransform tSpinner = Child(tWheel.transform, "Spinner").GetComponent<RectTransform>();
        // Five slots spaced evenly around the spinner, 72 degrees apart (360 / 5). BigCoins sits
        // at 0, SmallCoins at 72, Gatcha at 144, MediumCoins at 216 and Nothing at 288. A
        // different slot count needs a different step to stay even.
        EDailyRewardItem[] eSlots = { EDailyRewardItem.BigCoins, EDailyRewardItem.SmallCoins, EDailyRewardItem.Gatcha, EDailyRewardItem.MediumCoins, EDailyRewardItem.Nothing };
        UI_DailyRewardItem[] tItems = eSlots.Select((e, i) => Add<UI_DailyRewardItem>(tSpinner, "Slot" + e, t =>
        {
            t.m_eDailyRewardItem = e;
            t.transform.localEulerAngles = new Vector3(0f, 0f, 72f * i);
        })).ToArray();
        Button tSpin = AddButton(tWheel.transform, "Spin", tDaily.Spin);
        Button tClaim = AddButton(tWheel.transform, "Claim", tDaily.Claim);
        AddButton(tWheel.transform, "WheelClose", tDaily.TriggerScreen);
        Text tRewardText = AddText(tClaim.transform, "RewardText");
        Text tButtonText = AddText(tClaim.transform, "ButtonText");
        tDaily.m_tAllHorseProperties = new List<UI_HorseProperties>(i_tCards);
        // One reward per slot item. The texts are format strings: BigCoins with 100 reads You won
        // 100 coins!, and the Gatcha backup text takes two arguments.
        tDaily.m_tDailyRewards = new[]
        {
            new UI_DailyRewardManager.TDailyReward { m_eItem = EDailyRewardItem.BigCoins, m_iReward = 100, m_sRewardText = "You won {0} coins!", m_sButtonText = "Collect" },
            new UI_DailyRewardManager.TDailyReward { m_eItem = EDailyRewardItem.MediumCoins, m_iReward = 50, m_sRewardText = "You won {0} coins!", m_sButtonText = "Collect" },
            new UI_DailyRewardManager.TDailyReward { m_eItem = EDailyRewardItem.SmallCoins, m_iReward = 20, m_sRewardText = "You won {0} coins!", m_sButtonText = "Collect" },
            new UI_DailyRewardManager.TDailyReward { m_eItem = EDailyRewardItem.Nothing, m_sRewardText = "Free spin!", m_sButtonText = "Spin again", m_bFreeSpin = true },
            new UI_DailyRewardManager.TDailyReward { m_eItem = EDailyRewardItem.Gatcha, m_iReward = 150, m_sRewardText = "You won {0}!", m_sBackupText = "You have {0} already: {1} coins instead!", m_sButtonText = "Collect", m_bGatcha = true },
        };
        tDaily.m_tDailyRewardItems = tItems;
        tDaily.m_tButtons = new[] { tSpin, tClaim };
        tDaily.m_tClaimObjects = new[] { tClaim.gameObject };
        tDaily.m_tSpinObjects = new[] { tSpin.gameObject };
        tDaily.m_tDailyRewardObjects = new[] { tOpenWheel.gameObject };
        tDaily.m_tTimerObjects = new[] { tTimer.gameObject };
        tDaily.m_tDailyRewardScreen = tDailyPanel;
        tDaily.m_tTimerText = tTimer;
        tDaily.m_tBackground = Add<Image>(tWheel.transform, "WheelBackground");
        tDaily.m_tButtonText = tButtonText;
        tDaily.m_tRewardText = tRewardText;
        tDaily.m_tSpinner = tSpinner;
        tDaily.m_fSpinStartVelocity = 20f;
        tDaily.m_fSpinRandom = 5f;
        tDaily.m_fSpinDecay = 0.15f;
        tDaily.m_fThreshold = 0.05f;
        tDaily.m_iCoins = 10;
        // The wheel's debug flag follows the build type, while the screen manager's flag above is
        // set to true in every build.
        tDaily.m_bDebug = i_tOptions.DebugBuild;

        // Score, shown with the title, the race and the game over
        UI_ActivateBaseScreen tScore = AddScreen(tCanvas, "ScoreScreen");
        // The score screen's only clip fires SetBestScoreText at 0.
        AddAnimator(tScore.gameObject, Clip("Idle", 0.1f, false, (0f, "SetBestScoreText", 0)));
        GameObject tNewBest = AddText(tScore.transform, "NewBest", "New best!").gameObject;
        // Starts hidden and is handed to the score manager as its only best-score object.
        tNewBest.SetActive(false);
        Add<UI_ScoreManager>(tScore.gameObject, t => t.m_tBestScoreObjects = new[] { tNewBest });
        // UI_Controller gets the score manager by looking it up on the screen it was just added
        // to.
        tUi.m_tScoreManager = tScore.GetComponent<UI_ScoreManager>();

        // Coin counter
        UI_ActivateBaseScreen tCoins = AddScreen(tCanvas, "CoinScreen");
        // The counter comes first and is drawn over the icon while the icon is shown.
        Text tCounter = AddText(tCoins.transform, "Coins");
        RectTransform tCoinIcon = Add<Image>(tCoins.transform, "CoinIcon").GetComponent<RectTransform>();
        Add<UI_ForceToDrawAfter>(tCoinIcon.gameObject, t => { t.m_tTargetRectTransform = tCounter.GetComponent<RectTransform>(); t.m_bAutomatic = true; });
        // The homing coin is a prefab with an Image and a UI_HomingCoin. The counter manager takes
        // that component, with the coin icon as its target.
        Transform tHomingCoin = Prefab("HomingCoin", true);
        Add<Image>(tHomingCoin.gameObject);
        Add<UI_HomingCoin>(tHomingCoin.gameObject);
        tUi.m_tCoinCounterManager = Add<UI_CoinCounterManager>(tCoins.gameObject, t =>
        {
            t.m_tHomingCoin = tHomingCoin.GetComponent<UI_HomingCoin>();
            t.m_tCoinTarget = tCoinIcon;
            t.m_tCounterText = tCounter;
            t.m_iStartingCoins = 10;
            t.m_fDelay = 0.05f;
            t.m_fTime = 0.5f;
        });

        // Character store
        UI_ActivateBaseScreen tStoreScreen = AddScreen(tCanvas, "StoreScreen");
        Transform tStoreRoot = tStoreScreen.transform;
        // Assigns the variable the title's Store lambda reads. The setup reads ms_tCamera and
        // ms_tCanvas, both set by this point.
        tStore = Add<UI_CharacterStoreManager>(tStoreScreen.gameObject, t =>
        {
            t.m_tAllHorseProperties = new List<UI_HorseProperties>(i_tCards);
            t.m_tNotUnlockedColor = new Color(0.3f, 0.3f, 0.3f);
            t.m_tUnlockedColor = new Color(0.8f, 0.8f, 0.8f);
            t.m_tSelectedColor = Color.white;
            t.m_vWorldPositionOffset = new Vector2(3f, 3f);
            t.m_fScaleModifier = 0.7f;
            t.m_fPadding = 20f;
            t.m_fMoveThreshold = 10f;
            t.m_fSnapThreshold = 20f;
            t.m_fSnapSpeed = 15f;
            t.m_fMomentum = 1f;
            t.m_fFriction = 2000f;
            t.m_fSpacing = 0.2f;
            t.m_iCoins = 10;
            t.m_tCamera = ms_tCamera;
            t.m_tCanvas = ms_tCanvas;
        });
        tStore.m_tArrows = new[]
        {
            AddButton(tStoreRoot, "StoreLeft", tStore.FakeLeftInput).GetComponent<RectTransform>(),
            AddButton(tStoreRoot, "StoreRight", tStore.FakeRightInput).GetComponent<RectTransform>(),
        };
        // Play selects the shown horse, shows the players again and returns to the title. Back
        // shows them again without selecting. Since the title's Store button hides the players,
        // both ways out of the store restore them.
        tStore.m_tPlayButton = AddButton(tStoreRoot, "StorePlay", tStore.SwitchToCharacter, tStore.ShowPlayers, () => Switch(EScreenType.TapToStart)).gameObject;
        tStore.m_tCoinButton = AddButton(tStoreRoot, "StoreCoins", tStore.BuyCharacterForCoins).gameObject;
        tStore.m_tCashButton = AddButton(tStoreRoot, "StoreCash", tStore.BuyCharacterForCash).gameObject;
        AddButton(tStoreRoot, "StoreBack", tStore.ShowPlayers, () => Switch(EScreenType.TapToStart));
        // Routes StoreManager's purchase events to the character store. This needs the event
        // object that Build created.
        i_tStore.m_tStoreEvent.AddListener(tStore.StoreEventCallback);
        tUi.m_tCharacterStoreManager = tStore;

        // Options
        UI_ActivateBaseScreen tOptionsScreen = AddScreen(tCanvas, "OptionsScreen");
        UI_OptionsManager tOptions = Add<UI_OptionsManager>(tOptionsScreen.gameObject, t => t.m_fFadeTime = 2f);
        Transform tOptionsRoot = tOptionsScreen.transform;
        tOptions.m_tNotifications = Option(AddButton(tOptionsRoot, "Notifications", tOptions.ToggleNotifications), "Notifications on", "Notifications off");
        tOptions.m_tMusic = Option(AddButton(tOptionsRoot, "Music", tOptions.ToggleMusic), "Music on", "Music off");
        tOptions.m_tSfx = Option(AddButton(tOptionsRoot, "Sfx", tOptions.ToggleSfx), "Sound on", "Sound off");
        tOptions.m_tOptionsText = AddText(tOptionsRoot, "OptionsMessage");
        AddButton(tOptionsRoot, "Restore", tOptions.RestorePurchases);
        // DebugDisable is attached only to the debug coin button.
        DebugOnly(AddButton(tOptionsRoot, "DebugCoins", tOptions.DebugCoins));
        AddButton(tOptionsRoot, "OptionsBack", () => Switch(EScreenType.TapToStart));

        // The race: its screen checks the tutorial as it shows, after the start's first move
        UI_ActivateBaseScreen tGame = AddScreen(tCanvas, "GameScreen");
        tGame.m_tAnimator = AddAnimator(tGame.gameObject, Clip("Idle", 0.1f, false), Clip("Show", 0.1f, false, (0f, "CheckTutorial", 0)), Clip("Hide", 0.1f, false));
        // Adds two tutorial prompts, each with its own looping Pulse clip. m_sStateName must equal
        // that clip's name.
        tTutorial = Add<UI_TutorialManager>(tGame.gameObject, t => t.m_tTutorialObjects = new[] { "TutorialTrot", "TutorialJump" }
            .Select(s => Add<UI_TutorialObject>(tGame.transform, s, o =>
            {
                Add<Text>(o.gameObject, x => x.text = s == "TutorialTrot" ? "Tap left to trot" : "Tap right to jump");
                o.m_tAnimator = AddAnimator(o.gameObject, Clip("Pulse", 1f, true));
                o.m_sStateName = "Pulse";
                o.m_fTime = 0f;
            })).ToArray());
        tUi.m_tTutorialManager = tTutorial;

        // Game over and its parts
        UI_ActivateBaseScreen tGameOver = AddScreen(tCanvas, "GameOverScreen");
        tGameOver.m_tAnimator = AddAnimator(tGameOver.gameObject, Clip("Idle", 0.1f, false), Clip("Show", 0.25f, false), Clip("Hide", 0.25f, false));
        Transform tOver = tGameOver.transform;
        // Retry first asks for an interstitial, then runs the same sequence as the title's Start
        // button.
        AddButton(tOver, "Retry", () => tUi.ShowInterstitialAd(false), () => Switch(EScreenType.CoreGame), tUi.ResetStuff, tUi.ResetBestScore, tUi.StartGame);
        // Home asks for an interstitial, then for registration, then for a rating through
        // RateManager.Instance (added in Build), and finally returns to the title.
        AddButton(tOver, "Home", () => tUi.ShowInterstitialAd(false), tUi.AskToRegisterStuff, () => RateManager.Instance.AskToRate(false), () => Switch(EScreenType.TapToStart));
        AddButton(tOver, "Share", tUi.ShareImageAndText);
        AddButton(tOver, "ShareText", tUi.ShareText);
        AddButton(tOver, "Rate", tUi.Rate);
        AddButton(tOver, "GameOverLeaderboards", tUi.ShowLeaderboards);
        Button tOverNoAds = AddButton(tOver, "GameOverNoAds", tUi.PurchaseNoAds);

        UI_ActivateBaseScreen tExtraChance = AddScreen(tCanvas, "ExtraChanceScreen");
        tUi.m_tExtraChanceManager = Add<UI_ExtraChanceManager>(tExtraChance.gameObject);
        // The method group binds now, which works because the manager was assigned on the line
        // above.
        AddButton(tExtraChance.transform, "ExtraChance", tUi.m_tExtraChanceManager.DoExtraChance);

        UI_ActivateBaseScreen tMissionScreen = AddScreen(tCanvas, "MissionScreen");
        tUi.m_tMissionManager = BuildMissions(tMissionScreen);

        UI_ActivateBaseScreen tTestDrive = AddScreen(tCanvas, "TestDriveScreen");
        UI_ActivateBaseScreen tOffer = AddScreen(tCanvas, "OfferScreen");
        // The trial offer manager sits on the test-drive screen, but its texts, horse picture and
        // source rect are on the offer screen.
        UI_TrialOfferManager tTrial = Add<UI_TrialOfferManager>(tTestDrive.gameObject, t =>
        {
            t.m_tAllHorseProperties = new List<UI_HorseProperties>(i_tCards);
            t.m_tBonusTexts = new[] { AddText(tOffer.transform, "OfferBonus", "+{0} bonus coins") };
            t.m_tFirstOffer = AddText(tOffer.transform, "FirstOffer", "Special offer!").gameObject;
            t.m_tLastChance = AddText(tOffer.transform, "LastChance", "Last chance!").gameObject;
            t.m_tOfferHorseElement = HorseElement(tOffer.transform, "OfferHorse", 300f);
            t.m_tSource = Child(tOffer.transform, "OfferSource").GetComponent<RectTransform>();
            t.m_tOfferCost = AddText(tOffer.transform, "OfferCost");
            t.m_tOfferName = AddText(tOffer.transform, "OfferName");
            t.m_iCoins = 10;
        });
        // Creates three 200 by 200 pictures named TestDrive1 to TestDrive3. Each click handler
        // captures its own tElement, so a click selects that picture's horse and then goes to the
        // title.
        tTrial.m_tTrialHorseElements = Enumerable.Range(1, 3).Select(i =>
        {
            UI_HorseElement tElement = HorseElement(tTestDrive.transform, "TestDrive" + i, 200f);
            Add<Button>(tElement.gameObject).onClick.AddListener(() => { tTrial.SelectForTestDrive(tElement); Switch(EScreenType.TapToStart); });
            return tElement;
        }).ToList();
        AddButton(tOffer.transform, "BuyOffer", tTrial.BuyOffer);
        // Closing the offer runs CheckEndOffer(true) before leaving for the title.
        AddButton(tOffer.transform, "OfferClose", () => tUi.CheckEndOffer(true), () => Switch(EScreenType.TapToStart));
        tUi.m_tTrialOfferManager = tTrial;

        // Overlays
        UI_ActivateBaseScreen tPause = AddScreen(tCanvas, "PauseScreen");
        // The pause manager gets a time of 3 and its own timer text on the pause screen.
        tUi.m_tPauseManager = Add<UI_PauseManager>(tPause.gameObject, t => { t.m_fTime = 3f; t.m_tTimerText = AddText(tPause.transform, "PauseTimer"); });

        UI_ActivateBaseScreen tMoreGamesScreen = AddScreen(tCanvas, "MoreGamesScreen");
        tMoreGames.m_tNameTexts = new[] { AddText(tMoreGamesScreen.transform, "MoreGame1Name"), AddText(tMoreGamesScreen.transform, "MoreGame2Name") };
        tMoreGames.m_tIconImages = new[] { Add<Image>(tMoreGamesScreen.transform, "MoreGame1Icon"), Add<Image>(tMoreGamesScreen.transform, "MoreGame2Icon") };
        AddButton(tMoreGamesScreen.transform, "MoreGame1", () => tMoreGames.OpenGame(0));
        AddButton(tMoreGamesScreen.transform, "MoreGame2", () => tMoreGames.OpenGame(1));
        AddButton(tMoreGamesScreen.transform, "MoreGamesClose", tMoreGames.CloseInterstitialScreen);
        // Starts hidden. The banner listeners below show or hide it as the ad banner comes and
        // goes.
        tMoreGames.m_tBanner = Child(tCanvas, "MoreGamesBanner");
        tMoreGames.m_tBanner.SetActive(false);

        GameObject tBlocker = Child(tCanvas, "Blocker");
        // Starts hidden and is handed to the advert manager.
        tBlocker.SetActive(false);
        tAdverts.m_tBlockerCanvas = tBlocker;
        // The title's and the game over's no-ads buttons both go to the advert manager.
        tAdverts.m_tNoAdsButtons = new[] { tNoAds.gameObject, tOverNoAds.gameObject };
        // The studio's banner takes the ad banner's place while it is away; the space the ad banner
        // keeps is printed.
        tAdverts.m_tBannerAdShowingEvent.AddListener(f => { System.Console.WriteLine("[scene] banner space " + f); tUi.HideGetMoreGamesBanner(); });
        tAdverts.m_tBannerAdHiddenEvent.AddListener(f => { System.Console.WriteLine("[scene] banner space 0"); tUi.ShowGetMoreGamesBanner(); });

        tUi.m_tParticles = Add<UI_Particles>(tCanvas, "UiParticles");
        Add<ParticleSystem>(tUi.m_tParticles.gameObject);
        tUi.m_tLeaderboards = Add<UI_Leaderboards>(tCanvasObject);
        BuildLobby(tCanvas);

        // The groups each screen type shows
        Transform tGroups = Child(tCanvas, "Groups").transform;
        Group(tGroups, EScreenType.TapToStart, tTitle, tScore, tCoins);
        Group(tGroups, EScreenType.CharacterStore, tStoreScreen, tCoins);
        Group(tGroups, EScreenType.Options, tOptionsScreen);
        Group(tGroups, EScreenType.CoreGame, tGame, tScore, tCoins);
        // Every GameOver variant except GameOver_ExtraChance shows this base set plus one more
        // screen. For example, GameOver_Offer shows game over, score, coins, extra chance and the
        // offer.
        Group(tGroups, EScreenType.GameOver, tGameOver, tScore, tCoins, tExtraChance);
        Group(tGroups, EScreenType.GameOver_ExtraChance, tExtraChance);
        Group(tGroups, EScreenType.GameOver_TestDrive, tGameOver, tScore, tCoins, tExtraChance, tTestDrive);
        Group(tGroups, EScreenType.GameOver_Gatcha, tGameOver, tScore, tCoins, tExtraChance, tMissionScreen);
        Group(tGroups, EScreenType.GameOver_Offer, tGameOver, tScore, tCoins, tExtraChance, tOffer);
        Group(tGroups, EScreenType.DailyReward, tWheel);
        Group(tGroups, EScreenType.PauseScreen, tPause);
        Group(tGroups, EScreenType.GetMoreGames, tMoreGamesScreen);
        // The screen manager starts on the title group.
        tScreens.m_tStartingScreen = ms_tGroups[EScreenType.TapToStart];
        tUi.m_tScreenManager = tScreens;
        tUi.m_tCanvasScreens = ms_tBaseScreens.ToArray();
        // Each of the twelve groups becomes one TScreen that carries its type.
        tUi.m_tScreens = ms_tGroups.Select(g => new UI_Controller.TScreen { m_eType = g.Key, m_tScreen = g.Value }).ToArray();
    }

    /// <summary>
    /// Builds one options toggle. Its icon image is named after the button, e.g. the Music button
    /// gets MusicIcon, and it carries the on and off texts.
    /// </summary>
    static UI_OptionsManager.TOption Option(Button i_tButton, string i_sEnabled, string i_sDisabled)
    {
        return new UI_OptionsManager.TOption
        {
            m_tButton = i_tButton,
            m_tImage = Add<Image>(i_tButton.transform, i_tButton.name + "Icon"),
            m_sEnabledText = i_sEnabled,
            m_sDisabledText = i_sDisabled,
            m_bBackground = true,
        };
    }

    /// <summary>A horse picture of jockey, horse and their shadows, in a box of that size.</summary>
    static UI_HorseElement HorseElement(Transform i_tParent, string i_sName, float i_fSize)
    {
        // A square box, so a size of 300 gives 300 by 300.
        UI_HorseElement tElement = Add<UI_HorseElement>(i_tParent, i_sName);
        tElement.GetComponent<RectTransform>().sizeDelta = new Vector2(i_fSize, i_fSize);
        return tElement;
    }

    /// <summary>
    /// Builds the mission screen's progress and complete panels and its manager, then the collect,
    /// video and debug buttons.
    /// </summary>
    static UI_MissionManager BuildMissions(UI_ActivateBaseScreen i_tScreen)
    {
        Transform tRoot = i_tScreen.transform;
        GameObject tProgress = Child(tRoot, "MissionProgress");
        GameObject tComplete = Child(tRoot, "MissionComplete");
        UI_MissionManager tMissions = Add<UI_MissionManager>(i_tScreen.gameObject, t =>
        {
            // Steps are (target, reward) pairs. Only TotalObstacleJumps has two steps, 5 and then
            // 20. The first three missions set both the repeat and only-when-active flags.
            t.m_tMissions = new List<UI_MissionManager.TMission>
            {
                Mission(ESaveDataKeyMission.Jumps, "jumps", true, true, (5, 20)),
                Mission(ESaveDataKeyMission.Trots, "trots", true, true, (10, 20)),
                Mission(ESaveDataKeyMission.GameCoins, "coins collected", true, true, (3, 30)),
                Mission(ESaveDataKeyMission.TotalObstacleJumps, "obstacles jumped", false, false, (5, 50), (20, 100)),
                Mission(ESaveDataKeyMission.Shared, "share your score", false, false, (1, 50)),
                Mission(ESaveDataKeyMission.Rated, "rate the game", false, false, (1, 50)),
                Mission(ESaveDataKeyMission.TotalDeaths, "falls", false, false, (5, 30)),
            };
            // An empty array rather than null.
            t.m_tProgressObjects = new GameObject[0];
            t.m_tMissionProgress = tProgress;
            t.m_tMissionComplete = tComplete;
            t.m_tProgressText = AddText(tProgress.transform, "MissionProgressText");
            t.m_tCompleteText = AddText(tComplete.transform, "MissionCompleteText");
            t.m_tNoVideosObject = AddText(tRoot, "NoVideos", "No more videos this game").gameObject;
            t.m_iCoins = 10;
        });
        Button tCollect = AddButton(tComplete.transform, "CollectMission");
        // Each button passes its own RectTransform. The lambda reads tCollect, or tVideo, only
        // when clicked.
        tCollect.onClick.AddListener(() => tMissions.CollectMissionReward(tCollect.GetComponent<RectTransform>()));
        Button tVideo = AddButton(tRoot, "VideoReward");
        tVideo.onClick.AddListener(() => tMissions.CollectVideoReward(tVideo.GetComponent<RectTransform>()));
        tMissions.m_tAvailableVideosObject = tVideo.gameObject;
        DebugOnly(AddButton(tRoot, "DebugNewMission", tMissions.DebugNewMission));
        return tMissions;
    }

    /// <summary>
    /// The complete text appends : done! to the progress text, e.g. jumps becomes jumps: done!.
    /// Every mission built here shows its progress.
    /// </summary>
    static UI_MissionManager.TMission Mission(ESaveDataKeyMission i_eKey, string i_sText, bool i_bRepeat, bool i_bOnlyWhenActive, params (int, int)[] i_tSteps)
    {
        return new UI_MissionManager.TMission
        {
            m_eKey = i_eKey,
            m_tMissionData = i_tSteps.Select(s => new UI_MissionManager.TMissionData { m_iTarget = s.Item1, m_iReward = s.Item2 }).ToArray(),
            m_sProgressText = i_sText,
            m_sCompleteText = i_sText + ": done!",
            m_bShowProgress = true,
            m_bRepeat = i_bRepeat,
            m_bOnlyWhenActive = i_bOnlyWhenActive,
        };
    }
}
