/// <summary>
/// Holds the string names of messages passed between components for Facebook, buddy list,
/// achievement, debug, option UI and wicked stage events, as static fields rather than constants.
/// </summary>
public class Message
{
    public static string FacebookConnected = "FacebookConnected";
    public static string FacebookDisconnected = "FacebookDisconnected";
    public static string FacebookMyInfoLoaded = "FacebookMyInfoLoaded";
    public static string FacebookFriendsLoaded = "FacebookFriendsLoaded";
    public static string FacebookPictureDownloaded = "FacebookPictureDownloaded";
    public static string BuddyListUpdated = "BuddyListUpdated";

    public static string AchievementAcceptReward = "AchievementAcceptReward";
    /// <summary>
    /// The value is AchieveNew, not the field's name, so anything that matches by string must use
    /// that value.
    /// </summary>
    public static string AchievementAchieveNew = "AchieveNew";
    
    public static string DebugMessage = "DebugMessage";
    
    public static string ShowOptionUI = "ShowOptionUI";
    public static string HideOptionUI = "HideOptionUI";
    
    public static string ClickWickedStage = "ClickWickedStage";
}
