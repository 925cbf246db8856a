namespace Welrinor.Dalmelix.API
{
    /// <summary>
    /// The status codes of the studio's server.
    /// </summary>
    public enum DalmelixServerCodes
    {
        Success = 200
    }
}
