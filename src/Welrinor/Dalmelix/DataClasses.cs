/*
 * Request and response shapes for the userdevice call, turned to and from JSON with the
 * WelrinorJsonConvert helpers. GetUserRequest takes its ids from the identifier and API singletons
 * when constructed and starts with the config fetch switched off; FetchAll switches it.
 */
using Newtonsoft.Json;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Welrinor.Dalmelix
{
    namespace API
    {
        public class GetUserResponse
        {
            public int Status { get; set; }
            public string ErrorMessage { get; set; }
            public ConfigDownloader.Config GameConfig { get; set; }

            /// <summary>
            /// Status is 0 when it is absent from the JSON, so both a success code and no error
            /// message are needed.
            /// </summary>
            public bool IsSuccess { get { return this.Status == (int)DalmelixServerCodes.Success && string.IsNullOrEmpty(this.ErrorMessage); } }

            public void FromJson(string json)
            {
                // Populates this instance in place, so properties missing from the JSON keep their
                // current values.
                WelrinorJsonConvert.PopulateObject(json, this);
            }
            public string ToJson()
            {
                return WelrinorJsonConvert.SerializeObjectIgnoreNull(this, Newtonsoft.Json.Formatting.Indented);
            }
        }
        public class GetUserRequest
        {
            public GetUserRequest()
            {
                // Filled from the singletons when the request is built, so DalmelixAPI must be
                // initialized first.
                this.AdvId = WelrinorSingleton<WelrinorIdentifiers>.Instance.WelrinorAdvertiserId;
                this.GameId = WelrinorSingleton<DalmelixAPI>.Instance.DalmelixGameId;
                this.FetchAll(false);
            }
            public string AdvId { get; set; }
            public string GameId { get; set; }
            /// <summary>
            /// Read by GetUserNow, which skips the call when it is false, and by
            /// RetrievedUserDataFromCloud, which uses GameConfig only when it is true.
            /// </summary>
            public bool OpGetGameConfig { get; set; }

            public void FetchAll(bool val)
            {
                this.OpGetGameConfig = val;
            }
            public string ToJson(Newtonsoft.Json.Formatting format = Newtonsoft.Json.Formatting.None)
            {
                return WelrinorJsonConvert.SerializeObjectIgnoreNull(this, format);
            }
        }
    }
}
