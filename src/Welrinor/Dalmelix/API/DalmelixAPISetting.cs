namespace Welrinor.Dalmelix.API
{
    /// <summary>
    /// The settings of the studio's API for this game. The studio issues the API key; none is kept in
    /// these files.
    /// </summary>
    public static class DalmelixAPISetting
    {
        public static string APIKey = string.Empty;
        public static bool Logging = true;
        public static bool Testing = false;

        public static string getGameId()
        {
            return Constants.DalmelixGameId;
        }

        public static string getAPIKey()
        {
            return APIKey;
        }

        public static bool isLogging()
        {
            return Logging;
        }

        public static bool isTesting()
        {
            return Testing;
        }
    }
}
