/*
 * The settings are read lazily on the first use of userSetting, from JSON in ObscuredPrefs, with
 * defaults when nothing readable is stored, and each Save writes the same object back.
 */
namespace Welrinor
{
	/// <summary>
	/// The player's settings, kept in prefs when the app pauses or quits.
	/// </summary>
	public class WelrinorSetting : WelrinorSingleton<WelrinorSetting>
	{
		private const string PP_KEY = "WelrinorSetting.UserSetting";

		public class UserSetting
		{
			public bool animalOn = true;
			public bool notificationOn = true;
		}

		private UserSetting setting;

		public UserSetting userSetting
		{
			get
			{
				if (setting == null)
				{
					// Stored JSON that reads as null, such as the literal null, also falls back to
					// a fresh default setting.
					setting = WelrinorJsonConvert.DeserializeObscuredPrefs<UserSetting>(PP_KEY) ?? new UserSetting();
				}
				return setting;
			}
		}

		protected override void Save()
		{
			base.Save();
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString(PP_KEY, WelrinorJsonConvert.Serialize(userSetting));
		}
	}
}
