/*
 * Fetches the game config from the backend's userdevice endpoint and hands it to ConfigDownloader,
 * caching the last result in ObscuredPrefs. Initialize restores the cached config and schedules
 * RefreshPause 20 seconds later with LeanTween. RefreshPause cancels that pending call and asks
 * the event manager whether EVENT_LAST_FETCH_GAME is due before calling GetUserNow. A successful
 * response stores the config, forwards it and restarts the 18-hour interval, and Save writes the
 * cached config back. DalmelixAPI must be initialized first so the request carries its game id and
 * the API key.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Welrinor.Dalmelix
{
    namespace API
    {
        public class DalmelixAPIUserDeviceManager : WelrinorSingleton<DalmelixAPIUserDeviceManager>
        {
            /// <summary>
            /// Appended to DALMELIX_API_PATH by CallLambda.
            /// </summary>
            const string API_PATH = "userdevice";
            const float DELAY_REGISTER = 20f; // First time 20 seconds after game starts
            /// <summary>
            /// Prefs key holding lastFetchConfig as JSON; Initialize reads it and Save writes it.
            /// </summary>
            const string PP_KEY_LAST_GAME = "DalmelixAPIDeviceManager.PP_KEY_LAST_GAME";
            const string EVENT_LAST_FETCH_GAME = "DalmelixAPIDeviceManager.EVENT_LAST_FETCH_GAME";
            /// <summary>
            /// Passed to ResetRegisterEventHours after every successful fetch to set the next
            /// interval for EVENT_LAST_FETCH_GAME.
            /// </summary>
            const float REFRESH_HOURS_GAME = 18f;

            /// <summary>
            /// Null until a cached copy is loaded or a fetch succeeds; Save writes nothing while it
            /// is null.
            /// </summary>
            public ConfigDownloader.Config lastFetchConfig;

            /// <summary>
            /// Id of the delayed RefreshPause call; while it is null, before Initialize,
            /// CancelTween does nothing.
            /// </summary>
            protected int? tweenId = null;

            // =================================================================================================
            public void Initialize()
            {
                lastFetchConfig = WelrinorJsonConvert.DeserializeObscuredPrefs<ConfigDownloader.Config>(PP_KEY_LAST_GAME, null);

                // A one-shot delayed call whose id is kept, so RefreshPause or Save can cancel it
                // if either runs earlier.
                tweenId = LeanTween.delayedCall(DELAY_REGISTER, RefreshPause).id;
            }

            private void CancelTween()
            {
                if (tweenId.HasValue)
                {
                    LeanTween.cancel(tweenId.Value);
                }
            }

            protected override void RefreshPause()
            {
                base.RefreshPause();

                CancelTween();

                // RetrievedUserDataFromCloud resets this same event key, which spaces successive
                // fetches by REFRESH_HOURS_GAME.
                if (WelrinorSingleton<WelrinorEventManager>.Instance.IsReady(EVENT_LAST_FETCH_GAME, true))
                {
                    GetUserNow();
                }
            }

            protected override void Save()
            {
                base.Save();

                CancelTween();

                // With no config loaded, the value already stored in prefs is left as it is.
                if (lastFetchConfig != null)
                {
                    ObscuredPrefs.SetString(PP_KEY_LAST_GAME, WelrinorJsonConvert.Serialize(lastFetchConfig));
                }
            }

            // =================================================================================================
            #region request / response
            // =================================================================================================
            private GetUserRequest newGetUserRequest()
            {
                GetUserRequest req = new GetUserRequest();
                // GameId by default set to DalmelixAPI.DalmelixGameId. The request asks for the game
                // config, which is what the fetch is for.
                req.FetchAll(true);
                return req;
            }
            #endregion request / response

            // =================================================================================================
            #region get user
            // =================================================================================================
            public void GetUserNow()
            {
                GetUserRequest request = newGetUserRequest();
                bool enabled = request.OpGetGameConfig;
                // newGetUserRequest always turns the config flag on, so in practice this returns
                // only when no advertiser id is available yet. Nothing is rescheduled from here in
                // that case.
                if (!enabled || !WelrinorSingleton<WelrinorIdentifiers>.Instance.HasAdvId)
                {
                    WelrinorLog.Info("DalmelixGetUserReader: Not Reading User Data: " + enabled + ". welrinorAdv =" + WelrinorSingleton<WelrinorIdentifiers>.Instance.WelrinorAdvertiserId);
                    return;
                }

                // When offline the method returns silently, with no log and no retry.
                if (!WelrinorSingleton<WelrinorReachability>.Instance.IsOffline)
                {
                    string json = request.ToJson(Newtonsoft.Json.Formatting.None);

                    WelrinorSingleton<DalmelixAPI>.Instance.Log("GetUserReader : " + json);
                    // The coroutine runs on this component, so Unity stops it if this object is
                    // disabled or destroyed.
                    StartCoroutine(
                        WelrinorSingleton<DalmelixAPI>.Instance.CallLambda(API_PATH, json,
                        (bool success, string message) =>
                            {
                                WelrinorLog.Warn("GetUserReader: Success= " + success);
                                if (success)
                                {
                                    GetUserResponse response = new GetUserResponse();
                                    response.FromJson(message);
                                    // A transport success still fails unless Status is the Success
                                    // code and ErrorMessage is empty. Failures leave
                                    // lastFetchConfig and the event timer unchanged.
                                    if (response.IsSuccess)
                                    {
                                        RetrievedUserDataFromCloud(request, response);
                                    }
                                    else
                                    {
                                        WelrinorLog.Error("GetUserReader : Failed: " + WelrinorJsonConvert.Serialize(response));
                                    }
                                }
                                else
                                {
                                    WelrinorLog.Warn("GetUserReader: Failed to get: " + message);
                                }
                            }
                        ));
                }
            }

            private void RetrievedUserDataFromCloud(GetUserRequest request, GetUserResponse response)
            {
                // A response without GameConfig is ignored, so the interval is not reset and the
                // next ready check can fetch again.
                if (request.OpGetGameConfig && response.GameConfig != null)
                {
                    lastFetchConfig = response.GameConfig;
                    WelrinorSingleton<ConfigDownloader>.Instance.ConfigDownloaded(response.GameConfig);
                    WelrinorSingleton<WelrinorEventManager>.Instance.ResetRegisterEventHours(EVENT_LAST_FETCH_GAME, REFRESH_HOURS_GAME);
                }
            }
            #endregion get user
            // =================================================================================================
        }
    }
}
