/*
 * Builds the game's world in code: the network roots and lobby buttons, the orthographic camera,
 * the level's section prefabs, each horse's player prefab and each horse's store card. Every
 * object is made with the SceneBuilder helpers, either as an inactive root or as a prefab under
 * the prefab holder. BuildNetwork stores the UI manager in ms_tNetworkUi, which BuildLobby then
 * reads, so BuildLobby has to run after it. BuildNetwork's returned manager is handed to
 * BuildLevel, which appends the networked section prefabs to that manager's spawn list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using static SceneBuilder;

/// <summary>
/// The scene's world: the network objects, the camera, the level and its section prefabs, the
/// player prefab of each horse and the store card of each horse.
/// </summary>
public static partial class GameScene
{
    /// <summary>
    /// Set by BuildNetwork and read by BuildLobby; it stays null until BuildNetwork has run.
    /// </summary>
    static NetworkUIManager ms_tNetworkUi;

    /// <summary>
    /// Makes two roots. "Network" holds the local player, UI, manager and discovery controllers,
    /// and "NetworkGame" holds a NetworkIdentity and NetworkGameController. The given player
    /// prefabs become the manager's player prefabs.
    /// </summary>
    static NetworkManagerController BuildNetwork(Options i_tOptions, GameController i_tGameController, List<GameObject> i_tPlayers)
    {
        GameObject tNetwork = Root("Network");
        Add<LocalPlayerController>(tNetwork);
        ms_tNetworkUi = Add<NetworkUIManager>(tNetwork, t =>
        {
            // Discovery and debug UI appear only with the Lobby option, while game state, player
            // info, status and ping are always on.
            t.m_bShowDiscoveryUI = i_tOptions.Lobby;
            t.m_bShowDebugUI = i_tOptions.Lobby;
            t.m_bGameState = t.m_bPlayerInfo = t.m_bStatus = t.m_bPing = true;
        });
        NetworkManagerController tManager = Add<NetworkManagerController>(tNetwork, t => t.m_tPlayerPrefabs = i_tPlayers);
        // The discovery controller needs the manager made on the line above, so these two Adds
        // keep this order.
        Add<NetworkDiscoveryController>(tNetwork, t => t.m_tNetworkManagerController = tManager);
        i_tGameController.m_tNetworkManagerController = tManager;

        GameObject tGame = Root("NetworkGame");
        Add<NetworkIdentity>(tGame);
        Add<NetworkGameController>(tGame);
        return tManager;
    }

    static void BuildLobby(Transform i_tCanvas)
    {
        // The init below runs inside Add straight away, so each button's listener binds to this
        // manager's click method.
        NetworkUIManager tUi = ms_tNetworkUi;
        ms_tNetworkUi.m_tNetworkUI = Add<NetworkUI>(i_tCanvas, "Lobby", t =>
        {
            // NetworkUI is given each button's GameObject, not the Button component.
            t.m_tSinglePlayer = AddButton(t.transform, "SinglePlayer", tUi.NetworkSinglePlayerClicked).gameObject;
            t.m_tBroadcast = AddButton(t.transform, "Broadcast", tUi.NetworkBroadcastClicked).gameObject;
            t.m_tListen = AddButton(t.transform, "Listen", tUi.NetworkListenClicked).gameObject;
            t.m_tDisconnect = AddButton(t.transform, "Disconnect", tUi.NetworkDisconnectClicked).gameObject;
        });
    }

    static void BuildCamera()
    {
        GameObject tObject = Root("Main Camera");
        tObject.tag = "MainCamera";
        // At z = -10 the camera is 10 units in front of the sprites at z 0, inside the 0.3 to 100
        // near/far range set below.
        tObject.transform.position = new Vector3(3f, 3f, -10f);
        ms_tCamera = Add<Camera>(tObject, t => t.orthographic = true);
        Add<CameraScaler>(tObject, t =>
        {
            t.m_tCamera = ms_tCamera;
            t.m_fPortraitWidth = 10f;
            t.m_fLandscapeHeight = 10f;
            t.m_fNear = 0.3f;
            t.m_fFar = 100f;
        });
        Add<NetworkIdentity>(tObject);
        Add<CameraController>(tObject, t =>
        {
            t.m_tCameraTransform = tObject.transform;
            // Linear 0 to 1 curve over 60 seconds, with speeds that have only an x part, between
            // 0.5 and 1.5.
            t.m_tSpeedAnimCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
            t.m_fSpeedDuration = 60f;
            t.m_vMinSpeed = new Vector3(0.5f, 0f, 0f);
            t.m_vMaxSpeed = new Vector3(1.5f, 0f, 0f);
        });
        // The sky keeps up with the camera.
        Add<FollowTransform>(Add<SpriteRenderer>(null, "SkyBackdrop").gameObject, t => { t.m_tFollowTransform = tObject.transform; t.m_bPositionX = true; });
    }

    /// <summary>
    /// A networked piece gets a NetworkIdentity, which is what BuildLevel later filters on for the
    /// spawn list.
    /// </summary>
    static Transform Piece(string i_sName, bool i_bNetworked)
    {
        Transform tPiece = Prefab(i_sName);
        if (i_bNetworked) Add<NetworkIdentity>(tPiece.gameObject);
        return tPiece;
    }

    /// <summary>A sprite part of a piece, at a local position from the piece's left edge.</summary>
    static GameObject Part(Transform i_tPiece, string i_sName, float i_fX, float i_fY)
    {
        GameObject tPart = Child(i_tPiece, i_sName);
        tPart.transform.localPosition = new Vector3(i_fX, i_fY, 0f);
        // The sprite is a placeholder named after the part.
        Add<SpriteRenderer>(tPart, t => t.sprite = new Sprite(i_sName));
        return tPart;
    }

    /// <summary>An obstacle: a collider on its layer that splashes or rustles when hit.</summary>
    static Transform Obstacle(string i_sName, int i_iLayer, EParticleType i_eParticle)
    {
        // Obstacles are always networked, so both Water and Bush end up in the spawn list.
        Transform tPiece = Piece(i_sName, true);
        // x 0.5 is half of the 1-unit width the obstacle sections are given, which centres the
        // obstacle in its section.
        GameObject tObstacle = Part(tPiece, i_sName + "Obstacle", 0.5f, 0f);
        tObstacle.layer = i_iLayer;
        // 0.8 wide, 0.5 tall and raised by 0.25, so the box spans y 0 to 0.5 above the part.
        Add<BoxCollider2D>(tObstacle, t => { t.size = new Vector2(0.8f, 0.5f); t.offset = new Vector2(0f, 0.25f); });
        ParticlePiece tParticles = Add<ParticlePiece>(tObstacle, t => { t.m_eParticleType = i_eParticle; t.m_iNumParticles = 20; });
        // The piece root's ParticleObject refers to the ParticlePiece on its child obstacle, which
        // emits 20 particles.
        Add<ParticleObject>(tPiece.gameObject, t => t.m_tParticlePieces = new[] { tParticles });
        return tPiece;
    }

    /// <summary>The level and its section prefabs; those with a NetworkIdentity go in the manager's spawn list, as set in the inspector.</summary>
    static void BuildLevel(NetworkManagerController i_tManager)
    {
        // Ground pieces have no NetworkIdentity and stay out of the spawn list.
        Transform tGround = Piece("Ground", false);
        Part(tGround, "Turf", 0.5f, -0.5f);
        Transform tFlowers = Piece("GroundFlowers", false);
        Part(tFlowers, "TurfFlowers", 0.5f, -0.5f);

        Transform tCoin = Piece("CoinSection", true);
        GameObject tCoinPart = Part(tCoin, "Coin", 0.5f, 0f);
        // The same CoinLayer is the one the player's m_tCoinLayer mask is built from.
        tCoinPart.layer = CoinLayer;
        // A 0.3 square trigger raised 0.5 above the coin part.
        Add<BoxCollider2D>(tCoinPart, t => { t.isTrigger = true; t.size = new Vector2(0.3f, 0.3f); t.offset = new Vector2(0f, 0.5f); });
        CoinPiece tCoinPiece = Add<CoinPiece>(tCoinPart, t =>
        {
            t.m_tProbabilityAnimCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
            t.m_fProbabilityDuration = 60f;
            t.m_fMinProbability = 0.5f;
            t.m_fMaxProbability = 1f;
            t.m_eSuccessType = CoinPiece.ESuccessType.GreaterThan;
            t.m_fProbability = 0.3f;
        });
        Add<CoinObject>(tCoin.gameObject, t => t.m_tCoinPieces = new[] { tCoinPiece });

        Transform tStand = Piece("Stand", true);
        // Rows are placed by their index i at y = 3.5 - 0.3i: Back 3.5, MidBack 3.2, MidFront 2.9,
        // Front 2.6, all at x 2, the middle of the stand's 4-unit width. ToArray makes the rows
        // once; without it, the deferred Select would build new rows each time tCrowd is read.
        CrowdPiece[] tCrowd = new[] { ECrowdType.Back, ECrowdType.MidBack, ECrowdType.MidFront, ECrowdType.Front }.Select((e, i) =>
        {
            GameObject tRow = Part(tStand, "Crowd" + e, 2f, 3.5f - 0.3f * i);
            // Each row has its own Animator with three looping states.
            Animator tAnimator = AddAnimator(tRow, Clip("Idle", 1f, true), Clip("Neigh", 0.5f, true), Clip("Yay", 0.5f, true));
            return Add<CrowdPiece>(tRow, t => { t.m_eCrowdType = e; t.m_tRenderer = tRow.GetComponent<SpriteRenderer>(); t.m_tAnimator = tAnimator; });
        }).ToArray();
        Add<CrowdObject>(tStand.gameObject, t =>
        {
            t.m_tCrowdPieces = tCrowd;
            t.m_fMinAnimSpeed = 0.8f;
            t.m_fMaxAnimSpeed = 1.2f;
            t.m_bRandomSpeed = true;
            t.m_bRandomTime = true;
        });
        // The confetti sits on tCrowd[0], the Back row.
        ParticlePiece tConfetti = Add<ParticlePiece>(tCrowd[0].gameObject, t => { t.m_eParticleType = EParticleType.Crowd; t.m_iNumParticles = 10; });
        Add<ParticleObject>(tStand.gameObject, t => t.m_tParticlePieces = new[] { tConfetti });

        Transform tSky = Piece("Sky", true);
        GameObject tCloud = Child(tSky, "Cloud");
        // x 4 is the middle of the sky's 8-unit width.
        tCloud.transform.localPosition = new Vector3(4f, 0f, 0f);
        // The cloud's texture is a sprite part at the cloud's own origin, and CloudObject gets
        // both transforms.
        Add<CloudObject>(tCloud, t => { t.m_tTexturesTransform = Part(tCloud.transform, "CloudTexture", 0f, 0f).transform; t.m_tTransform = tCloud.transform; });
        ParticlePiece tRain = Add<ParticlePiece>(tCloud, t => { t.m_eParticleType = EParticleType.Cloud; t.m_iNumParticles = 5; });
        Add<ParticleObject>(tSky.gameObject, t => t.m_tParticlePieces = new[] { tRain });

        Transform tHills = Piece("Hills", false);
        // Hills centred at x 4 of an 8-wide section, and the rail at x 2 of a 4-wide one.
        Part(tHills, "HillsSprite", 4f, 1.5f);
        Transform tRail = Piece("Rail", false);
        Part(tRail, "RailSprite", 2f, -0.8f);

        GameObject tLevel = Root("Level");
        Add<NetworkIdentity>(tLevel);
        Add<LevelController>(tLevel, t =>
        {
            t.m_fStartX = -4.5f;
            t.m_iStartSections = 9;
            t.m_iSectionsAfterObstacle = 1;
            // Each width matches where that piece's parts were placed, at half the width: for
            // example Stand is 4 wide with its crowd at x 2.
            t.m_tSections = new[]
            {
                Section(ESectionType.Ground1, tGround, 1f, 3f), Section(ESectionType.Ground2, tFlowers, 1f, 2f),
                Section(ESectionType.Water, Obstacle("Water", WaterLayer, EParticleType.Water), 1f, 1f),
                Section(ESectionType.Bush, Obstacle("Bush", BushLayer, EParticleType.Bush), 1f, 1f),
                Section(ESectionType.Coin, tCoin, 1f, 2f),
                Section(ESectionType.Stand, tStand, 4f, 1f), Section(ESectionType.Sky, tSky, 8f, 1f),
                Section(ESectionType.Background, tHills, 8f, 1f), Section(ESectionType.Foreground, tRail, 4f, 1f),
            };
            // Runs inside the init, after m_tSections is set. Water, Bush, CoinSection, Stand and
            // Sky carry a NetworkIdentity and are appended; Ground, GroundFlowers, Hills and Rail
            // are not. AddRange appends, so a second call with the same manager would list them
            // twice.
            i_tManager.spawnPrefabs.AddRange(t.m_tSections.Select(s => s.m_tPrefab).Where(o => o.GetComponent<NetworkIdentity>() != null));
        });
    }

    static LevelController.TSection Section(ESectionType i_eType, Transform i_tPrefab, float i_fWidth, float i_fWeight)
    {
        // Stores the prefab's GameObject, not its Transform.
        return new LevelController.TSection { m_eSectionType = i_eType, m_tPrefab = i_tPrefab.gameObject, m_fWidth = i_fWidth, m_fWeight = i_fWeight };
    }

    /// <summary>The player prefab of a horse: jockey and horse with their shadows, animated by clips whose events reach AnimEventHandler.</summary>
    static GameObject BuildPlayer(THorse i_tHorse, AudioClip i_tHoof)
    {
        // The root is named from the horse's Prefab name, not its Name.
        Transform tRoot = Prefab(i_tHorse.Prefab);
        // localPlayerAuthority lets the owning client drive this object, which matches the
        // LocalAuthority sync type below.
        Add<NetworkIdentity>(tRoot.gameObject, t => t.localPlayerAuthority = true);
        // A 0.5 by 1 box raised 0.5, so it spans y 0 to 1 from the root.
        Add<BoxCollider2D>(tRoot.gameObject, t => { t.size = new Vector2(0.5f, 1f); t.offset = new Vector2(0f, 0.5f); });
        Add<NetworkSyncPlayer>(tRoot.gameObject);
        Add<NetworkSyncTransform>(tRoot.gameObject, t =>
        {
            t.m_eSyncType = NetworkSyncTransform.ESyncType.LocalAuthority;
            t.m_bSyncPosition = true;
            t.m_fPositionSendThreshold = 0.01f;
            t.m_fPositionSnapThreshold = 2f;
            t.m_fPositionSyncThreshold = 0.05f;
            t.m_fPositionMinSpeed = 5f;
            t.m_fPositionMaxSpeed = 20f;
            t.m_iPositionMaxDelay = 4;
            t.m_bLerpPosition = true;
            t.m_bSyncRotation = t.m_bSyncScale = true;
            t.m_fRotationSendThreshold = 1f;
            t.m_fScaleSendThreshold = 0.01f;
        });

        // Both events fire halfway through the 0.6 s Move clip with parameter 1, the m_iId of the
        // single sound and particle entries below. Jump's events fire at 0.9 of its 1 s.
        AnimationClip tMove = Clip("Move", 0.6f, false, (0.3f, "PlaySound", 1), (0.3f, "PlayParticle", 1));
        AnimationClip tJump = Clip("Jump", 1f, false, (0.9f, "PlaySound", 1), (0.9f, "PlayParticle", 1));
        // A local function, so the jockey and the horse each get their own Animator but share the
        // same Move and Jump clip objects. Idle and the fail clips are made anew on each call.
        Animator Animate(GameObject i_tPart) => AddAnimator(i_tPart, Clip("Idle", 1f, true), tMove, tJump, Clip("Move Fail", 0.6f, false), Clip("Jump Fail", 1f, false));
        GameObject tJockey = Part(tRoot, "Jockey", 0f, 0.9f);
        GameObject tJockeyShadow = Part(tRoot, "JockeyShadow", 0.1f, 0f);
        // The jockey shadow is held in world y and world z rotation, while x follows the jockey.
        Add<ConstrainTransform>(tJockeyShadow, t => { t.m_ePositionY = ConstrainTransform.EConstrainType.World; t.m_ePositionX = ConstrainTransform.EConstrainType.None; t.m_eRotationZ = ConstrainTransform.EConstrainType.World; });
        GameObject tHorse = Part(tRoot, "Horse", 0f, 0.5f);
        Add<AnimEventHandler>(tHorse);
        GameObject tHorseShadow = Part(tRoot, "HorseShadow", 0f, 0f);

        // The dust and trail prefabs are named per horse, each with the engine component the
        // Player refers to.
        Transform tDust = Prefab("Dust" + i_tHorse.Name);
        Add<ParticleSystem>(tDust.gameObject);
        Transform tTrail = Prefab("Trail" + i_tHorse.Name);
        Add<TrailRenderer>(tTrail.gameObject);

        Add<Player>(tRoot.gameObject, t =>
        {
            // One new material per state, named "Horse" plus the state: HorseDefault, HorseOpaque,
            // HorseAlpha, HorseWater.
            t.m_tPlayerMaterials = new[] { Player.EMaterialState.Default, Player.EMaterialState.Opaque, Player.EMaterialState.Alpha, Player.EMaterialState.Water }
                .Select(e => new Player.TPlayerMaterials { m_eMaterialState = e, m_tMaterial = new Material("Horse" + e) }).ToArray();
            // Horse and horse shadow start on entry 0, the Default material.
            tHorse.GetComponent<SpriteRenderer>().sharedMaterial = tHorseShadow.GetComponent<SpriteRenderer>().sharedMaterial = t.m_tPlayerMaterials[0].m_tMaterial;
            t.m_tPlayerParticles = new[] { new Player.TPlayerParticle { m_tParticleSystemPrefab = tDust.GetComponent<ParticleSystem>(), m_tParent = tHorse.transform, m_ePosition = Player.EPivot.Bottom, m_iNumParticles = 5, m_iId = 1 } };
            t.m_tPlayerSounds = new[] { new Player.TPlayerSound { m_tAudioClip = i_tHoof, m_iId = 1 } };
            t.m_tPlayerTrail = new Player.TPlayerTrail { m_tTrailRendererPrefab = tTrail.GetComponent<TrailRenderer>(), m_tParent = tHorse.transform, m_ePosition = Player.EPivot.Left };
            t.m_tJockeyRenderer = tJockey.GetComponent<SpriteRenderer>();
            t.m_tJockeyShadowRenderer = tJockeyShadow.GetComponent<SpriteRenderer>();
            t.m_tHorseRenderer = tHorse.GetComponent<SpriteRenderer>();
            t.m_tHorseShadowRenderer = tHorseShadow.GetComponent<SpriteRenderer>();
            t.m_tJumpLengthAnimCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
            t.m_fJumpDuration = 0.5f;
            t.m_fJumpLength = 2f;
            t.m_tMoveLengthAnimCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
            t.m_fMoveDuration = 0.3f;
            t.m_fMoveLength = 1f;
            t.m_tBaseJumpAnimation = tJump;
            t.m_tBaseMoveAnimation = tMove;
            t.m_tJockeyAnimator = Animate(tJockey);
            t.m_tHorseAnimator = Animate(tHorse);
            t.m_fFailTimer = 1f;
            // Each layer contributes one bit, so the object mask holds the water and bush bits,
            // and the alpha and water masks hold one bit each.
            t.m_tObjectLayers = (1 << WaterLayer) | (1 << BushLayer);
            t.m_tAlphaLayer = 1 << BushLayer;
            t.m_tWaterLayer = 1 << WaterLayer;
            t.m_tCoinLayer = 1 << CoinLayer;
            // The scores equal the distances: a jump covers 2 units and scores 2, and a move
            // covers 1 and scores 1.
            t.m_iJumpScore = 2;
            t.m_iMoveScore = 1;
            t.m_iHorseSoundProbability = 50;
            t.m_iContextSoundProbability = 50;
            t.m_iRateSoundProbability = 50;
            t.m_fMinMiscAmbTime = 5f;
            t.m_fMaxMiscAmbTime = 10f;
            t.m_fMinCommTime = 4f;
            t.m_fMaxCommTime = 8f;
        });
        return tRoot.gameObject;
    }

    /// <summary>The store card of a horse, with the picture its test-drive and offer slots copy.</summary>
    static UI_HorseProperties BuildCard(THorse i_tHorse)
    {
        // A UI prefab gets a RectTransform, which the cast on the next line relies on.
        Transform tCard = Prefab("Card" + i_tHorse.Name, true);
        ((RectTransform)tCard).sizeDelta = new Vector2(300f, 400f);
        UnityEngine.UI.Image tBackground = Add<UnityEngine.UI.Image>(tCard.gameObject);
        UI_HorseElement tElement = Add<UI_HorseElement>(tCard.gameObject); // on the card itself, where a purchase looks for it
        return Add<UI_HorseProperties>(tCard.gameObject, t =>
        {
            t.m_eProductType = UnityEngine.Purchasing.ProductType.NonConsumable;
            t.m_sPrefabName = i_tHorse.Prefab;
            t.m_sIapName = i_tHorse.Iap;
            t.m_tHorseElement = tElement;
            // The background image is the card's only image.
            t.m_tImages = new[] { tBackground };
            t.m_eThemeType = i_tHorse.Theme;
            t.m_sName = i_tHorse.Name;
            // Only the bonus text has the {0} placeholder.
            t.m_sDescription = i_tHorse.StoreBonus > 0 ? "Comes with {0} bonus coins!" : "A steady trotter.";
            // Unlocked horses and horses with a store bonus get 0; for example, a locked horse
            // with no bonus gets 1.
            t.m_fGatchaProbability = i_tHorse.Unlocked || i_tHorse.StoreBonus > 0 ? 0f : 1f;
            t.m_iCoinCost = i_tHorse.Coins;
            t.m_iStoreBonus = i_tHorse.StoreBonus;
            t.m_iOfferBonus = i_tHorse.OfferBonus;
            // Offered for cash only when the horse has a Cash value.
            t.m_bInAppPurchase = i_tHorse.Cash != null;
            t.m_bUnlocked = i_tHorse.Unlocked;
            t.m_bCanTrial = !i_tHorse.Unlocked;
        });
    }
}
