/*
 * Downloads text from a URL in a coroutine and passes the body to the callback. When dailyRefresh
 * is set, the URL first goes through RandomizeDaily. On an error the callback is not called, and
 * the error is logged only if the network is reachable and it is not an unreachable-network or
 * timeout message.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Welrinor
{
	public class DownloadText : WelrinorSingleton<DownloadText>
	{
		public void Download(string url, Action<string> callback, bool dailyRefresh = true)
		{
			if (string.IsNullOrEmpty(url))
			{
				WelrinorLog.Error("DownloadText. Download: url is empty");
				// An empty URL is logged and the method returns without ever invoking the
				// callback.
				return;
			}
			if (dailyRefresh)
			{
				url = WelrinorStringLib.RandomizeDaily(url);
			}
			StartCoroutine(DownloadTextInternal(url, callback));
		}

		private IEnumerator DownloadTextInternal(string url, Action<string> callback)
		{
			WelrinorLog.Dbg("Downloading text file  at: " + url);
			WWW www = new WWW(url);
			yield return www;
			if (!string.IsNullOrEmpty(www.error))
			{
				if (WelrinorSingleton<WelrinorReachability>.Instance.IsReachable && !www.error.Contains("Network is unreachable") && !www.error.Contains("request timed out"))
				{
					WelrinorLog.Error("Error when downloading text: " + www.error + " at " + url);
				}
			}
			else if (callback != null)
			{
				callback(www.text);
			}
			// Dispose runs on both the success and error paths once the request has finished.
			www.Dispose();
		}
	}
}
