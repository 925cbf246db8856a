/*
 * Holds the game's fixed identity strings and picks the text used for sharing, rating and Facebook
 * invites. Each text method first checks TextStrings.Instance.IsEnglish(). Non-English players get
 * one localized row, formatted with the game name where the row needs it. English players get a
 * random pick from the built-in arrays. PACKAGE chooses one of three package names at run time
 * from the WelrinorLibSetting runtime checks.
 */
using UnityEngine;
using Welrinor;

public class Communicator {
    public const string GAME_NAME = "Baby Bubble Bird";

    /// <summary>
    /// Remove the http or www from this link
    /// </summary>
    public const string WEBSITE_LINK = "puzzlegame.example";
    public const string WEBSITE_URI = "http://" + WEBSITE_LINK;
    public const string PACKAGE_NAME = "com.examplestudio.BabyBubbleBird";
    public const string PACKAGE_NAME_AMAZON = "com.examplestudio.BabyBubbleBird";
    /// <summary>
    /// Appends a suffix to the Amazon name, giving "com.examplestudio.BabyBubbleBird.underground".
    /// </summary>
    public const string PACKAGE_NAME_UNDERGROUND = PACKAGE_NAME_AMAZON + ".underground";
    public static string PACKAGE {
        get {
            // Underground is tested before plain Amazon, so a runtime for which both checks report
            // true gets the .underground name; when neither holds, PACKAGE_NAME is returned.
            if (WelrinorLibSetting.IsAmazonUndergroundRuntime())
                return PACKAGE_NAME_UNDERGROUND;
            else if (WelrinorLibSetting.IsAmazonRuntime())
                return PACKAGE_NAME_AMAZON;
            return PACKAGE_NAME;
        }
    }

    public const string BUNDLE_ID = "com.examplestudio.BabyBubbleBird";
    public const string IOS_APP_ID = "YOUR_IOS_APP_ID";
    public const string DALMELIX_IDENTITY = null;
    public const string IOS_URL_SCHEME = "babybubblebird";
    const string GAME_LINK = WEBSITE_LINK;

    /// <summary>
    /// Filled once when the type initializes, with {0} as GAME_NAME and {1} as GAME_LINK, so every
    /// entry ends with the website link.
    /// </summary>
    private static string[] sharingText = { 
		string.Format("Hurrah, I rescued all birds in {0} - {1}", GAME_NAME, GAME_LINK),
        string.Format("I am the cutest {0} - {1}", GAME_NAME, GAME_LINK),
        string.Format("My bubble adventure with cute little birds  {0} - {1}", GAME_NAME, GAME_LINK),
        string.Format("{0}, I am in love with you {1}", GAME_NAME, GAME_LINK),
        string.Format("Download {0} now from Apple App Store or Google Play Store - {1}",GAME_NAME, GAME_LINK),
        string.Format("Please help me to rescue little birds - {1}",GAME_NAME, GAME_LINK),
        string.Format("You can crush candies, I am popping bubbles with {0} - {1}",GAME_NAME, GAME_LINK)
	};

    private static string[] rateMeText =
    { "Baby Birds loves you, show your love by giving 5 star review",
        "Baby Bubble Birds will appreciate your review",
        "Show your love my king, give us 5 star review",
        "You are a super hero, show your love by giving review ",
        "Baby Bubble Birds wants you to give a 5-star review "};

    private static string[] inviteFacebook =
    {
        "Baby Bubble Bird is more fun with friends, let's invite them",
        "Your friends will love Baby Bubble Bird, let's invite them",
        "Invite your facebook friends to Baby Bubble Bird",
        "Baby Bubble Bird wants you to invite friends "
    };

    public static string GetSharingText() {
        if (!TextStrings.Instance.IsEnglish())
            return TextStrings.GetFmt(Google2u.Localization.rowIds.ID_SHARE_TEXT, GAME_NAME);
        return WelrinorRandom.pickRandom(sharingText);
    }

    /// <summary>
    /// The non-English branch appends " - " and the link to the localized row, which the
    /// parameterless overload does not do.
    /// </summary>
    public static string GetSharingText(int level) {
        if (!TextStrings.Instance.IsEnglish())
            return TextStrings.GetFmt(Google2u.Localization.rowIds.ID_SHARE_TEXT, GAME_NAME) + " - " + GAME_LINK;
        return WelrinorRandom.pickRandom(GetSharingText(),
            WelrinorRandom.pickRandom(
            string.Format("I rescued all birds in level {0} - {1}", level, GAME_LINK),
            string.Format("I am a super hero. I saved all the birds in level {0} - {1}", level, GAME_LINK),
            string.Format("My new high score in level {0} in {1} - {2}", level, GAME_NAME, GAME_LINK),
            string.Format("My legendary bubble adventure completing level {0} - {1}", level, GAME_LINK)
            ));
    }

    public static string RateMeDialog()
    {
        // Uses Get rather than GetFmt, so the localized row is returned without any formatting
        // arguments.
        if (!TextStrings.Instance.IsEnglish())
            return TextStrings.Get(Google2u.Localization.rowIds.ID_RATE_TEXT);
        return WelrinorRandom.pickRandom(rateMeText);
    }
    public static string FbInviteDialog()
    {
        if (!TextStrings.Instance.IsEnglish())
            return TextStrings.Get(Google2u.Localization.rowIds.ID_FB_INVITE_TEXT);
        return WelrinorRandom.pickRandom(inviteFacebook);
    }
}
