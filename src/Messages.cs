/*
 * Message names shared by the senders and the receiving methods. Unity dispatches SendMessage and
 * BroadcastMessage by method name, so each value must equal a receiver's method name exactly, and
 * renaming either side alone stops the call from reaching it.
 */
using UnityEngine;

public class Messages
{
	// Universal Navigation
	public const string WindowNav = "IntentWindowNavForward";
	/// <summary>
	/// The navigation names are const and so are copied into calling code at compile time. The
	/// names below are static fields and could be reassigned at run time.
	/// </summary>
	public const string WindowNavBack = "IntentWindowNavBack";
	public const string WindowNavTerminate = "IntentWindowNavTerminate";
	
	/// <summary>
	/// LinkFacebook, UnlinkFacebook, LinkNetflix, UnlinkNetflix, LaunchFeedback, Logout,
	/// RefreshScene, LaunchPrivacyPolicy and LaunchTermsOfService match handler methods in
	/// MessageProcessor.
	/// </summary>
	public static string LinkFacebook = "IntentLinkFacebook";
	public static string UnlinkFacebook = "IntentUnlinkFacebook";
	public static string LinkNetflix = "IntentLinkNetflix";
	public static string UnlinkNetflix = "IntentUnlinkNetflix";
	public static string OpenSettings = "IntentOpenSettings";
	/// <summary>
	/// Has no Intent prefix. It must still match the notification receiver's method name exactly,
	/// as used by GeneralNotificationsController.
	/// </summary>
	public static string CreateNotification = "CreateNotification";
	public static string LaunchFeedback = "IntentLaunchFeedback";
	
	public static string Logout = "IntentLogout";
	public static string RefreshScene = "IntentRefreshScene";
	public static string EnableCarouselRotation = "IntentEnableCarouselRotation";
	public static string UpdateEntitySlideLabelsVisibility = "UpdateEntitySlideLabelsVisibility";
	
	public static string LaunchPrivacyPolicy = "IntentLaunchPrivacyPolicy";
	public static string LaunchTermsOfService = "IntentLaunchTermsOfService";
	
	public static string RefreshSceneOnSettingsClosed = "IntentRefreshSceneOnSettingsClosed";
	
	/// <summary>
	/// The Intent word comes at the end of this value, not at the start, so receivers use this
	/// exact spelling.
	/// </summary>
	public static string ChangeLoginState = "OnChangeLoginStateIntent";
	
	public static string OpenMovieActionScreen = "IntentOpenMovieActionScreen";
	public static string OpenTvSeriesActionScreen = "IntentOpenTvSeriesActionScreen";
	public static string OpenTvSeasonActionScreen = "IntentOpenTvSeasonActionScreen";
	public static string OpenTvEpisodeActionScreen = "IntentOpenTvEpisodeActionScreen";
	public static string CloseActionScreen = "IntentCloseActionScreen";
	
	public static string BeginRotorStackScroll = "IntentBeginRotorStackScroll";
	public static string BeginRotorDrag = "IntentGrabRotor";
	public static string EndRotorDrag = "IntentReleaseRotor";
	public static string GrowRotor = "IntentGrowRotor";
	public static string ShrinkRotor = "IntentShrinkRotor";
	public static string RefreshRotors = "IntentRefreshRotors";
}
