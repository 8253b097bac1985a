/*
 * Sets up the host (data folder, engine, purchase prices) and then builds the whole scene. Load
 * initializes Engine, records localized prices, opens the scene with Begin, runs Build, and ends
 * with SceneBuilder.Load. Build creates the managers first, then the horse cards and players, the
 * network manager, the camera, the level and finally the UI. The static fields ms_tGroups,
 * ms_tCanvas and ms_tCamera are shared with the UI file and are filled as the build goes. Horses
 * is the one table that prices, store products, themes, cards and players are all drawn from.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using static SceneBuilder;

/// <summary>
/// The game's scene, as Unity would load it: the managers in an order whose Awake calls find the
/// singletons they need, the camera and the level, the UI screens with their buttons, and the
/// prefabs (a player for each horse, track sections, store cards, coins, particles).
/// </summary>
public static partial class GameScene
{
    /// <summary>
    /// Read once by Load. DataFolder is resolved to a full path and created. Width, Height, Seed
    /// and DebugBuild go to Engine.Init.
    /// </summary>
    public class Options
    {
        public string DataFolder = "data";
        public bool DebugBuild;
        public int Width = 1080;
        public int Height = 1920;
        public int Seed = 1;
        /// <summary>
        /// When null, the shipped Settings.xml is used through a file URI and Settings' debug flag
        /// is set. Any other value is passed through unchanged.
        /// </summary>
        public string SettingsUrl;
        /// <summary>Shows the lobby and the network readouts (NetworkUIManager's flags).</summary>
        public bool Lobby;
    }

    public const int WaterLayer = 9, BushLayer = 10, CoinLayer = 11;

    /// <summary>
    /// One horse's catalogue entry. A null Cash marks a horse with no in-app product, and both
    /// Load's price table and Build's product list skip such horses.
    /// </summary>
    public struct THorse
    {
        public string Prefab, Name, Iap, Cash;
        public EThemeType Theme;
        public int Coins, StoreBonus, OfferBonus;
        public bool Unlocked;
    }

    /// <summary>
    /// Order matters here. Index 0 is the default player given to GameController, and cards,
    /// players and themes are each built by walking this array, so they share its order. Classic is
    /// the only entry unlocked from the start and the only one without Cash.
    /// </summary>
    public static readonly THorse[] Horses =
    {
        new THorse { Prefab = "HorseClassic", Name = "Classic", Iap = "horse_classic", Theme = EThemeType.Racing, Unlocked = true },
        new THorse { Prefab = "HorseCandy", Name = "Candy", Iap = "horse_candy", Cash = "$0.99", Theme = EThemeType.Candy, Coins = 100, OfferBonus = 100 },
        new THorse { Prefab = "HorseSnowy", Name = "Snowy", Iap = "horse_snowy", Cash = "$0.99", Theme = EThemeType.Snowy, Coins = 250, OfferBonus = 100 },
        new THorse { Prefab = "HorseToys", Name = "Toys", Iap = "horse_toys", Cash = "$1.99", Theme = EThemeType.Toys, Coins = 400, OfferBonus = 200 },
        new THorse { Prefab = "HorseChess", Name = "Chess", Iap = "horse_chess", Cash = "$2.99", Theme = EThemeType.Chess, StoreBonus = 500, OfferBonus = 300 },
    };

    /// <summary>
    /// Build turns each name into a blank mono clip. amb_crowd_race is 8 seconds long and flagged
    /// as looping music; every other clip is 1 second long.
    /// </summary>
    static readonly string[] ms_sSounds =
    {
        "amb_crowd_race", "amb_misc", "amb_crowd_cheer", "amb_crowd_aww", "vox_horse", "vox_start_horse", "vox_comm_start",
        "vox_comm_race", "vox_comm_finish", "vox_comm_rate", "vox_comm_water", "vox_comm_bush", "trot_horse", "fol_splash",
        "fol_crash", "fol_hoof", "ui_coin_pickup", "ui_reward_spin", "ui_reward_spin_tick",
    };

    /// <summary>
    /// Filled by the Group calls at the end of BuildUi and read by the UI's Switch delegate each
    /// time a button runs it.
    /// </summary>
    static Dictionary<EScreenType, UI_ActivateScreens> ms_tGroups;
    static Canvas ms_tCanvas;
    /// <summary>
    /// Read by the character store's setup in BuildUi, which Build runs after BuildCamera.
    /// </summary>
    static Camera ms_tCamera;

    /// <summary>Starts the app: the host's folders and screen, then the scene, woken in order.</summary>
    public static void Load(Options i_tOptions)
    {
        // A relative DataFolder resolves against the current directory. CreateDirectory does
        // nothing if the folder already exists.
        string sData = Path.GetFullPath(i_tOptions.DataFolder);
        Directory.CreateDirectory(sData);
        string sAssets = Path.Combine(AppContext.BaseDirectory, "Assets");
        // Engine.Init runs before any scene object is added, with the options' size, seed and
        // build type.
        Engine.Init(sAssets, sData, i_tOptions.DebugBuild, i_tOptions.Width, i_tOptions.Height, 480f, i_tOptions.Seed);
        FuseSDK.Reset();
        UnityPurchasing.Reset();
        // The four horses that have a Cash string each get a price keyed by their Iap name, and
        // no_ads gets its own. This covers all five products Build registers with the store.
        foreach (THorse tHorse in Horses)
        {
            if (tHorse.Cash != null) UnityPurchasing.localizedPrices[tHorse.Iap] = tHorse.Cash;
        }
        UnityPurchasing.localizedPrices["no_ads"] = "$1.49";

        // Begin comes before every Add that Build makes, and SceneBuilder.Load comes after them,
        // so the whole scene is built before it is loaded.
        Begin();
        Build(i_tOptions, i_tOptions.SettingsUrl ?? new Uri(Path.Combine(sAssets, "Settings", "Settings.xml")).AbsoluteUri);
        SceneBuilder.Load();
    }

    /// <summary>
    /// Creates a mono clip at 44100 Hz whose sample count is the length in seconds times the rate.
    /// For example, 0.2 s gives 8820 samples and 8 s gives 352800.
    /// </summary>
    static AudioClip Sound(string i_sName, float i_fLength) { return AudioClip.Create(i_sName, (int)(i_fLength * 44100), 1, 44100, false); }

    /// <summary>
    /// Adds the managers, then the per-horse cards and players. The players go to BuildNetwork. The
    /// UI is built last because it reads ms_tCamera and adds a listener to the StoreManager event
    /// created here.
    /// </summary>
    static void Build(Options i_tOptions, string i_sSettingsUrl)
    {
        Add<InputModule>(null, "EventSystem");
        // The SaveData object also gets DontDestroyOnLoad on its own GameObject.
        SaveData tSaveData = Add<SaveData>(null, "SaveData", SetSaveData);
        Add<DontDestroyOnLoad>(tSaveData.gameObject);
        // The third argument is true only when Options gave no settings URL.
        Add<Settings>(null, "Settings", t => SetSettings(t, i_sSettingsUrl, i_tOptions.SettingsUrl == null));
        Add<VersionNumber>(null, "Version", t => t.m_sVersionNumber = "1.4.2.17");
        Add<AnalyticsManager>(null, "Analytics", t =>
        {
            t.m_sAndroidApiKey = "ANDROID_API_KEY";
            t.m_sIosApiKey = "IOS_API_KEY";
            t.m_sProduct = "HorseRace";
        });
        GameController tGameController = Add<GameController>(null, "GameController", t => t.m_sDefaultPlayer = Horses[0].Prefab);
        // Creates one TSound per name in ms_sSounds, in the same order. The StartsWith test
        // matches only amb_crowd_race, so only that clip is 8 s long.
        Add<AudioHandler>(null, "Audio", t => t.m_tSounds = ms_sSounds.Select(s => new AudioHandler.TSound
        {
            m_tClip = Sound(s, s.StartsWith("amb_crowd_race") ? 8f : 1f),
            m_bMusic = s == "amb_crowd_race",
            m_bLoop = s == "amb_crowd_race",
        }).ToArray());
        Add<CrowdController>(null, "Crowd", t => { t.m_fNeighTime = 1f; t.m_fYayTime = 0.5f; });
        Add<CloudController>(null, "Clouds");
        Add<ParticleController>(null, "Particles");
        // Creates one theme per horse, in Horses order, from each horse's EThemeType.
        Add<ThemeController>(null, "Themes", t => t.m_tThemes = Horses.Select(h => Theme(h.Theme)).ToArray());
        Add<CoinController>(null, "Coins");
        StoreManager tStore = Add<StoreManager>(null, "Store", t =>
        {
            // Creates a non-consumable product for every horse with a Cash price, then appends
            // no_ads. With the current table that makes five products.
            t.m_tIapProducts = Horses.Where(h => h.Cash != null).Select(h => new StoreManager.TIapProduct { m_eProductType = ProductType.NonConsumable, m_sIapName = h.Iap })
                .Append(new StoreManager.TIapProduct { m_eProductType = ProductType.NonConsumable, m_sIapName = "no_ads" }).ToArray();
            // Created here because BuildUi later adds the character store's callback to this
            // event.
            t.m_tStoreEvent = new StoreManager.StoreEvent();
        });
        Add<PushNotificationManager>(null, "Push", t => t.m_sAndroidGCMSenderIDString = "424242424242");
        Add<RateManager>(null, "Rate");
        Add<ShareManager>(null, "Share");

        // Cards are built before BuildUi so the daily reward, store and trial offer managers can
        // each take a copy of the list. Each player gets its own 0.2 s hoof clip.
        List<UI_HorseProperties> tCards = Horses.Select(BuildCard).ToList();
        List<GameObject> tPlayers = Horses.Select(h => BuildPlayer(h, Sound("fol_hoof", 0.2f))).ToList();
        NetworkManagerController tManager = BuildNetwork(i_tOptions, tGameController, tPlayers);
        // Must come before BuildUi, whose store setup reads ms_tCamera.
        BuildCamera();
        BuildLevel(tManager);
        BuildUi(i_tOptions, tStore, tCards);
    }

    #region Data
    /// <summary>
    /// Declares every saved key with its stored name and bounds. BestScore and Trials set both
    /// minimum flags. Coins uses a minimum and a 999999 maximum with the set-to-max flag. Mission
    /// starts at -1, and Games has no bounds.
    /// </summary>
    static void SetSaveData(SaveData t)
    {
        t.m_tSaveDataInfoBool = new[]
        {
            new SaveData.TSaveDataInfoBool { m_eKey = ESaveDataKeyBool.NoAds, m_sKey = "NoAds" },
            new SaveData.TSaveDataInfoBool { m_eKey = ESaveDataKeyBool.Notifications, m_sKey = "Notifications" },
            new SaveData.TSaveDataInfoBool { m_eKey = ESaveDataKeyBool.Music, m_sKey = "Music", m_bDefault = true },
            new SaveData.TSaveDataInfoBool { m_eKey = ESaveDataKeyBool.Sfx, m_sKey = "Sfx", m_bDefault = true },
        };
        t.m_tSaveDataInfoInt = new[]
        {
            new SaveData.TSaveDataInfoInt { m_eKey = ESaveDataKeyInt.BestScore, m_sKey = "BestScore", m_bUseMin = true, m_bSetToMin = true },
            new SaveData.TSaveDataInfoInt { m_eKey = ESaveDataKeyInt.Trials, m_sKey = "Trials", m_bUseMin = true, m_bSetToMin = true },
            new SaveData.TSaveDataInfoInt { m_eKey = ESaveDataKeyInt.Coins, m_sKey = "Coins", m_bUseMin = true, m_iMaxValue = 999999, m_bUseMax = true, m_bSetToMax = true },
            new SaveData.TSaveDataInfoInt { m_eKey = ESaveDataKeyInt.Mission, m_sKey = "Mission", m_iDefault = -1 },
            new SaveData.TSaveDataInfoInt { m_eKey = ESaveDataKeyInt.Games, m_sKey = "Games" },
        };
        // An empty array rather than null, so the float table simply has no entries.
        t.m_tSaveDataInfoFloat = new SaveData.TSaveDataInfoFloat[0];
        // Player and Offer default to the text None. The two time and day strings default to
        // empty.
        t.m_tSaveDataInfoString = new[]
        {
            new SaveData.TSaveDataInfoString { m_eKey = ESaveDataKeyString.XmlDownloaderTime, m_sKey = "XmlDownloaderTime", m_sDefault = "" },
            new SaveData.TSaveDataInfoString { m_eKey = ESaveDataKeyString.DailyRewardDay, m_sKey = "DailyRewardDay", m_sDefault = "" },
            new SaveData.TSaveDataInfoString { m_eKey = ESaveDataKeyString.Player, m_sKey = "Player", m_sDefault = "None" },
            new SaveData.TSaveDataInfoString { m_eKey = ESaveDataKeyString.Offer, m_sKey = "Offer", m_sDefault = "None" },
        };
        // Creates one entry per ESaveDataKeyMission value, keyed Mission plus the member name, so
        // Jumps becomes MissionJumps. A new enum member gets a key without any change here.
        t.m_tSaveDataInfoMission = Enum.GetValues(typeof(ESaveDataKeyMission)).Cast<ESaveDataKeyMission>()
            .Select(k => new SaveData.TSaveDataInfoMission { m_eKey = k, m_sKey = "Mission" + k }).ToArray();
    }

    /// <summary>
    /// The inspector defaults; the shipped Settings.xml holds every one of these names. A development
    /// build loads the shipped file unless another settings URL is given.
    /// </summary>
    static void SetSettings(Settings t, string i_sUrl, bool i_bDebug)
    {
        t.m_sUrlDownloadString = i_sUrl;
        t.m_fRetryTime = 3600f;
        t.m_fTimeout = 10f;
        t.m_bDebug = i_bDebug;
        // Each entry pairs an enum member with its default value. The setting's name comes from
        // the member's text, so renaming a member changes the key looked up in the XML.
        t.m_tBoolSettingsInfo = new List<Settings.TBoolSetting>
        {
            Bool(EBoolSetting.DailyRewardResetIfMoreThanADay, false), Bool(EBoolSetting.DailyRewardRewardFirstDay, true),
            Bool(EBoolSetting.TutorialAlways, false), Bool(EBoolSetting.GetMoreGamesInterstitials, true),
            Bool(EBoolSetting.GetMoreGamesRewards, false), Bool(EBoolSetting.TapdaqInterstitials, true),
            Bool(EBoolSetting.TapdaqRewards, false), Bool(EBoolSetting.FuseInterstitials, true), Bool(EBoolSetting.FuseRewards, true),
        };
        t.m_tFloatSettingsInfo = new List<Settings.TFloatSetting>
        {
            Float(EFloatSetting.GetMoreGamesProbability, 1f), Float(EFloatSetting.TapdaqProbability, 1f),
            Float(EFloatSetting.FuseProbability, 1f), Float(EFloatSetting.DailyRewardTime, 86400f),
        };
        t.m_tIntSettingsInfo = new List<Settings.TIntSetting>
        {
            Int(EIntSetting.GetMoreGamesDownloadVersion, 1), Int(EIntSetting.AdvertGamesUntilFirstAd, 2), Int(EIntSetting.AdvertGamesBetweenAd, 1),
            Int(EIntSetting.TutorialGamesToShow, 2), Int(EIntSetting.TrialOfferTrialProbability, 30), Int(EIntSetting.TrialOfferFirstOffer, 2),
            Int(EIntSetting.TrialOfferLastChance, 4), Int(EIntSetting.MissionMaxVideosPerGame, 2), Int(EIntSetting.MissionMaxVideoReward, 50),
            Int(EIntSetting.MissionMinVideoReward, 10), Int(EIntSetting.RateTimesToSkip, 2), Int(EIntSetting.PushTimesToSkip, 2),
        };
        t.m_tStringSettingsInfo = new List<Settings.TStringSetting>
        {
            Str(EStringSetting.AndroidGetMoreGamesUrl, "https://play.example.com/store/apps/developer?id=studio"),
            Str(EStringSetting.IosGetMoreGamesUrl, "https://apps.example.com/developer/studio"),
            Str(EStringSetting.AndroidShareUrl, "https://play.example.com/store/apps/details?id=com.studio.horserace"),
            Str(EStringSetting.IosShareUrl, "https://apps.example.com/app/horserace"),
            Str(EStringSetting.AndroidRateUrl, "market://details?id=com.studio.horserace"),
            Str(EStringSetting.IosRateUrl, "itms-apps://apps.example.com/app/horserace"),
            Str(EStringSetting.AdMobUnitId, "ca-app-pub-0000000000000000/0000000000"),
            Str(EStringSetting.AndroidFuseZoneId, "android_zone"), Str(EStringSetting.IosFuseZoneId, "ios_zone"),
            Str(EStringSetting.AndroidLeaderboardId, Constants.leaderboard_trots), Str(EStringSetting.IosLeaderboardId, "ios_trots"),
        };
    }

    /// <summary>
    /// These four helpers name each setting by its enum member, e.g. EIntSetting.RateTimesToSkip is
    /// named RateTimesToSkip.
    /// </summary>
    static Settings.TBoolSetting Bool(EBoolSetting e, bool b) { return new Settings.TBoolSetting { m_eSetting = e, m_sSettingName = e.ToString(), m_bDefault = b }; }
    static Settings.TFloatSetting Float(EFloatSetting e, float f) { return new Settings.TFloatSetting { m_eSetting = e, m_sSettingName = e.ToString(), m_fDefault = f }; }
    static Settings.TIntSetting Int(EIntSetting e, int i) { return new Settings.TIntSetting { m_eSetting = e, m_sSettingName = e.ToString(), m_iDefault = i }; }
    static Settings.TStringSetting Str(EStringSetting e, string s) { return new Settings.TStringSetting { m_eSetting = e, m_sSettingName = e.ToString(), m_sDefault = s }; }

    /// <summary>
    /// Derives colours and cloud layout from the enum's integer value n. f is n / 13, and each
    /// crowd colour puts f into one or two channels over 0.2. The pivot is n % 3, the offset is
    /// -0.5 for odd n and 0 for even n, and the scale is 1 + f. For n = 2, f ≈ 0.154, the pivot is
    /// 2, the offset is 0 and the scale ≈ 1.154. Materials take the theme's name, e.g. Candy gives
    /// CandyCloud.
    /// </summary>
    static ThemeController.TTheme Theme(EThemeType i_eTheme)
    {
        float f = (int)i_eTheme / 13f;
        return new ThemeController.TTheme
        {
            m_eThemeType = i_eTheme,
            m_tCrowdFrontColor = new Color(f, 0.2f, 0.2f),
            m_tCrowdMidFrontColor = new Color(0.2f, f, 0.2f),
            m_tCrowdMidBackColor = new Color(0.2f, 0.2f, f),
            m_tCrowdBackColor = new Color(f, f, 0.2f),
            m_eCloudPivot = (ECloudPositionPivot)((int)i_eTheme % 3),
            m_fCloudOffset = -0.5f * ((int)i_eTheme % 2),
            m_vCloudScale = new Vector2(1f + f, 1f + f),
            m_tCloudMaterial = new Material(i_eTheme + "Cloud"),
            m_tCrowdMaterial = new Material(i_eTheme + "Confetti"),
            m_tWaterMaterial = new Material(i_eTheme + "Splash"),
            m_tBushMaterial = new Material(i_eTheme + "Leaves"),
        };
    }
    #endregion
}
