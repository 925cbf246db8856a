/*
 * Fetches images by URL through two caches: an optional in-memory dictionary keyed by URL, and PNG
 * files under persistentDataPath/img. Download checks memory, then disk. A disk copy younger than
 * 120 hours ends the call; an older one is delivered and a network fetch still starts, so the
 * callback can run twice. DownloadImageInternal waits for Caching.ready, fetches with WWW, saves
 * valid textures to disk, and calls back with the texture or null. Start deletes the folder once
 * the last clean is more than 15 days old.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Welrinor;
using UnityEngine;

namespace Welrinor
{
	public class DownloadImage : WelrinorSingleton<DownloadImage>
	{
		public const string FOLDER_NAME = "img";

		private const int MAX_CACHE_HOURS = 120;

		private const int MAX_DAYS = 15;

		private Dictionary<string, Texture2D> memCache = new Dictionary<string, Texture2D>();

		public bool IsValidTex2D(Texture2D tex2D)
		{
			// A texture narrower than 32 pixels, such as the 2x2 one created before LoadImage,
			// counts as invalid.
			if (tex2D != null && tex2D.width >= 32)
			{
				return true;
			}
			return false;
		}

		public void Initialize()
		{
		}

		private void Start()
		{
			string path = Application.persistentDataPath + "/" + FOLDER_NAME;
			// With no stored date the default is now, which gives about zero days, so nothing is
			// cleared on that run.
			if (DateTime.Now.Subtract(WelrinorPlayerPrefs.GetDate("LastClean", DateTime.Now)).TotalDays > MAX_DAYS)
			{
				Clear();
			}
			// The folder is created after a possible Clear, so later file writes have a directory
			// to go into.
			if (!Directory.Exists(path))
			{
				Directory.CreateDirectory(path);
			}
		}

		public void Clear()
		{
			string path = Application.persistentDataPath + "/" + FOLDER_NAME;
			if (Directory.Exists(path))
			{
				WelrinorLog.Warn("Deleting: " + path);
				Directory.Delete(path, true);
			}
			WelrinorPlayerPrefs.SetDate("LastClean", DateTime.Now);
		}

		private string GetCleanedUrl(string url)
		{
			try
			{
				Uri uri = new Uri(url);
				// Only the host and path are kept, and they are escaped into a single file name.
				// For example, two URLs that differ only in their query string share one cache
				// file. An invalid URL falls back to the raw string.
				return WWW.EscapeURL(uri.Authority + uri.AbsolutePath);
			}
			catch (Exception ex)
			{
				WelrinorLog.Error(url + " :Invalid Url: " + ex.Message);
				return url;
			}
		}

		private string GetPersistentFilePath(string url)
		{
			return Application.persistentDataPath + "/" + FOLDER_NAME + "/" + GetCleanedUrl(url);
		}

		public void DownloadValid(string url, Action<Texture2D> downloaded, bool memory = false)
		{
			// Invalid or null results are only logged, so the caller's callback runs only with a
			// usable texture.
			Download(url, delegate(Texture2D res)
			{
				if (IsValidTex2D(res))
				{
					downloaded(res);
				}
				else
				{
					WelrinorLog.Warn("Invalid photo downloaded: " + url);
				}
			}, memory);
		}

		public void Download(string url, Action<Texture2D> downloaded, bool memory = false)
		{
			// A null callback is logged and the call returns. An empty URL with a callback gets
			// null back.
			if (string.IsNullOrEmpty(url) || downloaded == null)
			{
				WelrinorLog.Error("DownloadImageInternal- Download: url is empty");
				if (downloaded != null)
				{
					downloaded(null);
				}
				return;
			}
			if (memory && memCache.ContainsKey(url) && IsValidTex2D(memCache[url]))
			{
				downloaded(memCache[url]);
				return;
			}
			try
			{
				string persistentFilePath = GetPersistentFilePath(url);
				if (File.Exists(persistentFilePath))
				{
					Texture2D texture2D = new Texture2D(2, 2, TextureFormat.ARGB32, false);
					texture2D.LoadImage(File.ReadAllBytes(persistentFilePath));
					if (IsValidTex2D(texture2D))
					{
						if (memory)
						{
							AddToMemory(url, texture2D);
						}
						downloaded(texture2D);
						// A fresh disk copy ends the call here. A stale one has already been
						// handed over, and the download below refreshes it. A disk read that
						// throws also falls through to the download.
						if (DateTime.UtcNow.Subtract(File.GetLastWriteTimeUtc(persistentFilePath)).TotalHours < MAX_CACHE_HOURS)
						{
							return;
						}
					}
				}
			}
			catch (Exception ex)
			{
				WelrinorLog.Warn("Error when image caching: " + ex.Message);
			}
			StartCoroutine(DownloadImageInternal(url, downloaded, memory));
		}

		private void AddToMemory(string url, Texture2D downloadedTexture)
		{
			if (memCache.ContainsKey(url))
			{
				if (memCache[url] != null && !IsValidTex2D(memCache[url]))
				{
					// Only a texture too small to be handed out is destroyed; a valid one may still
					// be held by a caller.
					UnityEngine.Object.Destroy(memCache[url]);
				}
				memCache.Remove(url);
			}
			memCache.Add(url, downloadedTexture);
		}

		private IEnumerator DownloadImageInternal(string url, Action<Texture2D> downloaded, bool memory = false)
		{
			WelrinorLog.Dbg("Downloading image file  at: " + url);
			// The coroutine waits frame by frame until Unity's cache system reports ready before
			// starting the request.
			while (!Caching.ready)
			{
				yield return null;
			}
			using (WWW imageDownloaded = new WWW(url))
			{
				yield return imageDownloaded;

				Texture2D downloadedTexture = null;
				if (imageDownloaded.isDone)
				{
					if (!string.IsNullOrEmpty(imageDownloaded.error))
					{
						// Failures are logged only while the network is reachable. In either case
						// the callback still receives null below.
						if (WelrinorSingleton<WelrinorReachability>.Instance.IsReachable)
						{
							WelrinorLog.Error(url + " Failed to download image: " + imageDownloaded.error);
						}
					}
					else
					{
						downloadedTexture = imageDownloaded.texture;
						if (memory)
						{
							AddToMemory(url, downloadedTexture);
						}
						try
						{
							if (IsValidTex2D(downloadedTexture))
							{
								// Only valid textures are written to disk, as PNG, so the disk
								// cache never holds a too-small image.
								File.WriteAllBytes(GetPersistentFilePath(url), downloadedTexture.EncodeToPNG());
							}
						}
						catch (Exception ex)
						{
							WelrinorLog.Warn("Error when image caching: " + ex.Message);
						}
					}
					if (IsValidTex2D(downloadedTexture))
					{
						downloaded(downloadedTexture);
					}
					else
					{
						downloaded(null);
					}
				}
			}
		}
	}
}
