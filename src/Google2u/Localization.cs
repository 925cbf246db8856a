/*
 * Text lookup by position: rowIds names each row, and English.Rows holds its text at the same
 * index, since TextStrings.Get reads Rows[(int)id]. Both lists hold 39 entries in the same order;
 * adding, removing or moving an id without doing the same in Rows shifts every later text onto the
 * wrong id.
 */
namespace Google2u.Localization
{
	/// <summary>
	/// The rows of the localization table.
	/// </summary>
	public enum rowIds
	{
		ID_ADDED_GOLD,
		ID_BLUEBIRD,
		ID_BUY,
		ID_BUY_BIG,
		ID_CHICKEN,
		ID_CHRISTMAS_PACK,
		ID_CHRISTMAS_PACK_DESC,
		ID_DOG,
		ID_DUCK,
		ID_ENABLE_BILLING,
		ID_ENABLE_IAP,
		ID_FAKE_REVIEW_TEXT,
		ID_FB_INVITE_TEXT,
		ID_GET_GOLD,
		ID_GOLD,
		ID_LEVEL_UP,
		ID_LEVEL_UP_DESCRIPTION,
		ID_LOVE,
		ID_NOTI_MSG_1,
		ID_NOTI_MSG_2,
		ID_NOTI_MSG_3,
		ID_NO_INTERNET,
		ID_OK,
		ID_PEACOCK,
		ID_PELICAN,
		ID_PREMIUM_PACK,
		ID_PREMIUM_PACK_DESC,
		ID_RATE_TEXT,
		ID_SALE_FOOTER,
		ID_SALE_NOTIF_DESC,
		ID_SALE_NOTIF_TITLE,
		ID_SHARE_TEXT,
		ID_THANK_YOU,
		ID_TURTLE,
		ID_UPDATE_AVAILABLE_DESC,
		ID_UPDATE_AVAILABLE_TITLE,
		ID_WELCOME_PACK,
		ID_WELCOME_PACK_DESC,
		ID_WOODPECKER
	}

	/// <summary>
	/// The English text of each row, in the order of rowIds.
	/// </summary>
	public static class English
	{
		/// <summary>
		/// Entries with {0} are format strings for TextStrings.GetFmt: ID_GET_GOLD with 50 gives
		/// "get 50 gold". An id without a matching entry here throws IndexOutOfRangeException.
		/// </summary>
		public static readonly string[] Rows =
		{
			"{0} gold added to your coins",
			"Blue Bird",
			"Buy",
			"Buy more, get more gold",
			"Chicken",
			"Christmas Pack",
			"Festive boosts for the holidays",
			"Dog",
			"Duck",
			"Enable billing",
			"Please enable in-app purchases in your store settings",
			"Please finish your review to get the coins",
			"Invite your friends to play with you",
			"get {0} gold",
			"Gold",
			"Level Up",
			"Unlock the next levels now",
			"We love you",
			"Little birds are waiting for you",
			"Time to pop some bubbles",
			"Your birds miss you",
			"No internet connection",
			"OK",
			"Peacock",
			"Pelican",
			"Premium Pack",
			"The best boosts for bubble masters",
			"Please rate us 5 stars",
			"more gold",
			"{0} gold on every pack, now!",
			"Bonus Sale",
			"Come and play {0} with me",
			"Thank you",
			"Turtle",
			"A new version is ready with more levels",
			"Update available",
			"Welcome Pack",
			"Boosts to start your journey",
			"Woodpecker"
		};
	}
}
