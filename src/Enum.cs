/// <summary>
/// Declares the game's enumerations: keys for typed settings and saved data, daily reward items,
/// screens, themes, scenery pieces and sections, particle kinds, ad and store results, and network
/// connection, game and player states. No member is given an explicit value, so each member's
/// number is its position counting from zero. Inserting or reordering a member shifts the numbers
/// of every member after it.
/// </summary>
public enum EBoolSetting
{
	DailyRewardResetIfMoreThanADay,
	DailyRewardRewardFirstDay,
	TutorialAlways,
	GetMoreGamesInterstitials,
	GetMoreGamesRewards,
	TapdaqInterstitials,
	TapdaqRewards,
	FuseInterstitials,
	FuseRewards,
};

public enum EDailyRewardItem
{
	BigCoins,
	MediumCoins,
	SmallCoins,
	Nothing,
	Gatcha,
};

public enum EFloatSetting
{
	GetMoreGamesProbability,
	TapdaqProbability,
	FuseProbability,
	DailyRewardTime,
};

public enum EIntSetting
{
	GetMoreGamesDownloadVersion,
	AdvertGamesUntilFirstAd,
	AdvertGamesBetweenAd,
	TutorialGamesToShow,
	TrialOfferTrialProbability,
	TrialOfferFirstOffer,
	TrialOfferLastChance,
	MissionMaxVideosPerGame,
	MissionMaxVideoReward,
	MissionMinVideoReward,

	RateTimesToSkip,
	PushTimesToSkip,
};

public enum ECrowdType
{
	Front,
	MidFront,
	MidBack,
	Back,
};

public enum ECloudPositionPivot
{
	Middle,
	Bottom,
	Top,
};

public enum ENetworkConnectionState
{
	NotConnected,
	SinglePlayer,
	Broadcasting,
	Listening,
	Connecting,
	Connected
};

/// <summary>
/// The first three members, Connecting, Waiting and Ready, have the same names and values (0 to 2)
/// as in ENetworkPlayerState.
/// </summary>
public enum ENetworkGameState
{
	Connecting,
	Waiting,
	Ready,
	Playing,
	End
};

public enum ENetworkPlayerState
{
	Connecting,
	Waiting,
	Ready,
	Spawning,
	Alive,
	Dead
};

public enum EParticleType
{
	Cloud,
	Crowd,
	Water,
	Bush,
};

public enum EPieceType
{
	Background,
	Foreground,
	Stand,
	Sky,
	Ground,
	Water,
	Bush,
	Coin,
	Cloud,
	Crowd,
};

public enum ESaveDataKeyBool
{
	NoAds,
	Notifications,
	Music,
	Sfx
};

/// <summary>
/// This enumeration has no members, so no float save key can be named.
/// </summary>
public enum ESaveDataKeyFloat
{
};

public enum ESaveDataKeyInt
{
	BestScore,
	Trials,
	Coins,
	Mission,
	Games,
};

public enum ESaveDataKeyMission
{
	Unlocks,
	TotalGameCoins,
	TotalJumps,
	TotalDeaths,
	TotalTrots,
	GameCoins,
	Jumps,
	Deaths,
	Trots,
	Shared,
	Rated,
	TotalWaterJumps,
	TotalBushJumps,
	WaterJumps,
	BushJumps,
	TotalObstacleJumps,
	ObstacleJumps,
};

public enum ESaveDataKeyString
{
	XmlDownloaderTime,
	DailyRewardDay,
	
	Player,
	Offer,
};

public enum EScreenType
{
	TapToStart,
	CharacterStore,
	Options,
	CoreGame,
	GameOver,
	GameOver_ExtraChance,
	GameOver_TestDrive,
	GameOver_Gatcha,
	GameOver_Offer,
	DailyReward,
	PauseScreen,
	GetMoreGames
}

public enum ESectionType
{
	Background,
	Foreground,
	Stand,
	Sky,
	
	Ground1,
	Ground2,
	Water,
	Bush,
	Coin,
};

public enum EShowResult
{
	Finished,
	Skipped,
	Failed,
}

public enum EStoreResult
{
	AlreadyPurchased,
	Success,
	Failed,
};

public enum EStringSetting
{
	AndroidGetMoreGamesUrl,
	IosGetMoreGamesUrl,

	AndroidShareUrl,
	IosShareUrl,
	
	AndroidRateUrl,
	IosRateUrl,
	
	AdMobUnitId,

	AndroidFuseZoneId,
	IosFuseZoneId,

	AndroidLeaderboardId,
	IosLeaderboardId
};

public enum EThemeType
{
	/// <summary>
	/// Invalid is zero, so a default-initialized EThemeType is Invalid.
	/// </summary>
	Invalid,
	Racing,
	Candy,
	Snowy,
	Christmas,
	Special,
	ChineseNewYear,
	Laundry,
	Chess,
	Toys,

	Sand,
	Celeb,
	Prehistoric,

	/// <summary>
	/// Noof sits last with value 13, one more than the final theme, Prehistoric (12).
	/// </summary>
	Noof
}
