/*
 * Compile-time settings shared by the game: scene build indices, analytics category and action
 * strings, custom-dimension slot numbers, and the game's name and package identifiers.
 */
using System;

public class Constants
{

	/// <summary>
	/// These are scene build indices.
	/// </summary>
	public class Levels
	{
		public const int PRELOADER = 0;
		public const int LOADER = 1;
		public const int HOME = 2;
		public const int MAP = 3;
		public const int GAME = 4;
	}

	public class Analytics
	{
		public class Currency
		{
			/// <summary>
			/// Currency strings name the category and the actions (buy, gifted, spend) for
			/// analytics events about in-game currency.
			/// </summary>
			public const string CURRENCY = "Currency";
			public const string BUY = "Buy";
			public const string GIFTED = "Gifted";
			public const string SPEND = "Spend";
		}

		public class Social
		{
			public const string VIDEO = "Buy";
			public const string PHOTO = "Gifted";
			public const string GIFT = "Spend";
			/// <summary>
			/// SHARED is a static field, not a const, so it is read at runtime and cannot be used
			/// where C# requires a constant.
			/// </summary>
			public static String SHARED = "Shared";
		}

		public class CustomDimensions
		{
			/// <summary>
			/// These are numeric analytics custom-dimension slots, 1 through 9. Changing a number
			/// sends that value into a different slot.
			/// </summary>
			public const int GAME_SERVICE_ID = 1;
			public const int GAME_SERVICE_NAME = 2;
			public const int GAME_SERVICE_EMAIL = 3;
			public const int GAME_SERVICE_OTHER_EMAILS = 4;
			public const int DEVICE_ID = 5;
			public const int ADVERTISTING_ID = 6;
			public const int ADVERTISTING_ID_SMALL = 7;
			public const int LEVEL_NUM = 8;
			public const int SESSION_COUNT = 9;
		}

		public class Login
		{
			public const String CATEGORY = "Login";
			public const String PARSE = "Parse";
			public const String FACEBOOK = "Facebook";
			public const String TWITTER = "Twitter";
			public const String NATIVE = "Native";
		}

		public class Buttons
		{
			public const String CATEGORY = "Button";
			public const String RATE_ME = "Rate Me";
			public const String PLUS_ONE = "PlusOne";
			public const String FB_LOGIN = "FacebookLogin";
			public const String GUEST_LOGIN = "GuestLogin";
			public const String BUY_DIALOG = "BuyDialog";
		}
	}

	public const string GAME_NAME = "Baby Bubble Bird";
	public const string PACKAGE_NAME = "com.calvolin.BabyBubbleBird";
	public const string DalmelixGameId = "BabyBubbleBird";
}
