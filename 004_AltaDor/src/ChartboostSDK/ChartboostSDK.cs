/*
 * Declares Chartboost enums for level-tracking kinds, ad impression errors and status-bar
 * behaviour, with fixed integer values.
 */
namespace ChartboostSDK
{
public enum CBLevelType
{
	HIGHEST_LEVEL_REACHED = 1,
	CURRENT_AREA = 2,
	CHARACTER_LEVEL = 3,
	OTHER_SEQUENTIAL = 4,
	OTHER_NONSEQUENTIAL = 5
}

/// <summary>
/// The error codes are not all in sequence: no member has the value 7.
/// </summary>
public enum CBImpressionError 
{
	Internal      	  = 0,
	InternetUnavailable   = 1,
	TooManyConnections    = 2,
	WrongOrientation      = 3,
	FirstSessionInterstitialsDisabled = 4,
	NetworkFailure	      = 5,
	NoAdFound             = 6,
	ImpressionAlreadyVisible = 8,
	NoHostActivity        = 9,
	UserCancellation      = 10,
	InvalidLocation		  = 11,
	VideoUnAvailable 	  = 12,
	VideoIdMissing 		  = 13,
	ErrorPlayingVideo 	  = 14,
	InvalidResponse 	  	  = 15,
	AssetsDownloadFailure 	  = 16,
	ErrorCreatingView 		  = 17,
	ErrorDisplayingView 	  = 18
}

/// <summary>
/// Ignore is 0, and the members after it take 1 and 2.
/// </summary>
public enum CBStatusBarBehavior
{
	Ignore = 0,
	RespectButtons,
	Respect
}
}
