/*
 * Holds the game id, API key and logging/test flags for the backend and sends JSON POST requests
 * to it. Initialize stores the settings, then initializes the identifier, user-device and
 * purchase-validator singletons in that order, so it must run before any of them is used.
 * CallLambda is a coroutine the caller starts. It polls the request once per frame until it is
 * done or 20 seconds pass, then reports through one callback with a success flag and either the
 * body or the error text.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using System.Text;

namespace Welrinor.Dalmelix
{
	namespace API
	{		
		public class DalmelixAPI
			: WelrinorSingleton<DalmelixAPI>
		{
			const string DALMELIX_API_PATH = "https://api.gateway.example/prod/";
			const float CLIENT_TIMEOUT = 20f;

			public string DalmelixGameId;
			string WelrinorAPIKey;

			public bool isTest = false;
			public bool enableLogging = false;

			// =================================================================================================
			public void Initialize()
			{
				// The settings values are trimmed before use, so stray whitespace in the stored id
				// or key never reaches the request.
				Initialize(DalmelixAPISetting.getGameId().Trim(), DalmelixAPISetting.getAPIKey().Trim(), DalmelixAPISetting.isLogging(), DalmelixAPISetting.isTesting());
			}

			public void Initialize(string gameId, string apiKey, bool enableLogging, bool isTesting)
			{
				Initialize(gameId, apiKey, null, null, enableLogging, isTesting);
			}

			public void Initialize(string gameId, string apiKey, string accessKeyId, string accessKey, bool enableLogging, bool isTesting)
			{
				this.DalmelixGameId = gameId;
				this.WelrinorAPIKey = apiKey;
				this.enableLogging = enableLogging;
				this.isTest = isTesting;

				WelrinorSingleton<WelrinorIdentifiers>.Instance.Initialize();
				WelrinorSingleton<DalmelixAPIUserDeviceManager>.Instance.Initialize();
				WelrinorSingleton<DalmelixPurchaseValidator>.Instance.Initialize();
			}

			public void Log(string message)
			{
				if (enableLogging)
				{
					Debug.Log(message);
				}
			}

			// =================================================================================================
			public IEnumerator CallLambda(string apiPath, string json, Action<bool, string> callback)
			{
				apiPath = DALMELIX_API_PATH + apiPath;

				Log("Dalmelix API executing: " + apiPath);

				float start = Time.unscaledTime;
				bool timeout = false;

				Uri apiUri = new Uri(apiPath);
				Dictionary<string, string> headers = new Dictionary<string, string>();
				headers.Add("Content-Type", "application/json; charset=utf-8");
				// The Host header is taken from the parsed URL, so it follows DALMELIX_API_PATH.
				headers.Add("Host", apiUri.Host);
				headers.Add("x-api-key", WelrinorAPIKey);
				using (WWW w = new WWW(apiPath, Encoding.UTF8.GetBytes(json), headers))
				{
					// Elapsed time is unscaled, so the timeout still counts while the game is
					// paused with timeScale 0. It is only noticed on the frame after 20 seconds
					// pass.
					while (!w.isDone && !timeout)
					{
						if (Time.unscaledTime - start > CLIENT_TIMEOUT)
						{
							timeout = true;
						}
						yield return null;
					}

					if (!timeout)
					{
						yield return w;

						if (!string.IsNullOrEmpty(w.error))
						{
							// Errors are also reported as an analytics event carrying the request
							// path, the error text and the request JSON.
							WelrinorGoogleAnalytics.Client.SendEventHit("LambdaError", apiPath, w.error, -1, json, string.Empty);
							WelrinorLog.Warn("Lambda: " + w.error + " at " + apiPath);
							callback(false, w.error);
						}
						else
						{
							Log("Lambda Result: " + w.text);
							callback(true, w.text);
						}
					}
					else
					{
						// A timeout reaches the callback as a failure with the literal message
						// "TIMEOUT", shaped like any other error.
						callback(false, "TIMEOUT");
					}
					w.Dispose();
				}
			}
			// =================================================================================================
		}
	}
}
