namespace Welrinor
{
	/// <summary>
	/// The store the build is made for. This build is for Google Play, so every Amazon flag is off.
	/// </summary>
	public static class WelrinorLibSetting
	{
		public static bool AmazonBuild = false;

		public static bool IsAmazon()
		{
			return AmazonBuild;
		}

		public static bool IsAmazonRuntime()
		{
			return AmazonBuild;
		}

		public static bool IsAmazonUndergroundRuntime()
		{
			return false;
		}
	}
}
