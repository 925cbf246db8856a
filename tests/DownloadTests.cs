/*
 * These tests run the image and text downloaders and the screenshot helper against a loopback
 * HttpListener. The listener serves the files dictionary by path, answers 404 otherwise and
 * records each path with its query. Download starts one fetch, runs the host 0.2 seconds and
 * returns every callback value. The tests cover the disk cache under img, small and empty images,
 * the refresh of old copies, day-stamped text requests and screenshots.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using UnityEngine;
using Welrinor;
using Xunit;

public class DownloadTests : GameTest
{
	readonly List<string> requests = new List<string>();
	readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
	/// <summary>
	/// server is null until Serve runs; Dispose closes it if it was started.
	/// </summary>
	HttpListener server;
	string root;

	static byte[] Png(int size)
	{
		return new Texture2D(size, size, TextureFormat.ARGB32, false).EncodeToPNG();
	}

	// A folder served on loopback.
	void Serve()
	{
		int port = FreePort();
		root = "http://127.0.0.1:" + port + "/";
		server = new HttpListener();
		server.Prefixes.Add(root);
		server.Start();
		new Thread(() =>
		{
			while (server.IsListening)
			{
				// Stop or Close makes GetContext throw; the empty catch lets the loop test
				// IsListening again and end.
				try
				{
					var context = server.GetContext();
					requests.Add(context.Request.Url.PathAndQuery);
					byte[] body;
					// Files are looked up by AbsolutePath, so a query such as ?dtDay=... does not
					// change which file is served.
					context.Response.StatusCode = files.TryGetValue(context.Request.Url.AbsolutePath, out body) ? 200 : 404;
					// An unknown path gets a 404 with an empty body.
					context.Response.OutputStream.Write(body ?? new byte[0], 0, (body ?? new byte[0]).Length);
					context.Response.Close();
				}
				catch (Exception)
				{
				}
			}
		}) { IsBackground = true }.Start();
	}

	List<Texture2D> Download(string url, bool valid = false, bool memory = false)
	{
		var got = new List<Texture2D>();
		if (valid)
		{
			WelrinorSingleton<DownloadImage>.Instance.DownloadValid(url, got.Add);
		}
		else
		{
			WelrinorSingleton<DownloadImage>.Instance.Download(url, got.Add, memory);
		}
		// Only callbacks that arrive within 0.2 seconds of host time are collected.
		Host.Run(0.2f);
		return got;
	}

	[Fact]
	public void AnImageIsFetchedCachedOnDiskAndServedFromThere()
	{
		files["/big.png"] = Png(64);
		Serve();
		Launch(1);
		Assert.Equal(64, Assert.Single(Download(root + "big.png")).width);
		Assert.Single(Directory.GetFiles(Path.Combine(Folder, "img")));
		server.Stop();
		// The server is stopped, so a 64-pixel image can only come from the cached file.
		Assert.Equal(64, Assert.Single(Download(root + "big.png")).width);
	}

	[Fact]
	public void SmallStaleAndEmptyImages()
	{
		files["/small.png"] = Png(16);
		files["/big.png"] = Png(64);
		Serve();
		Launch(1);
		// The 16-pixel image gives one null callback from Download and no callback at all from
		// DownloadValid; an empty url gives null.
		Assert.Null(Assert.Single(Download(root + "small.png")));
		Assert.Empty(Download(root + "small.png", true));
		Assert.Null(Assert.Single(Download(string.Empty)));

		Download(root + "big.png");
		string cached = Directory.GetFiles(Path.Combine(Folder, "img"))[0];
		// The cached file is backdated 121 hours, so one request gives two callbacks: the old copy
		// first, then the freshly fetched one.
		File.SetLastWriteTimeUtc(cached, DateTime.UtcNow.AddHours(-121));
		Assert.Equal(2, Download(root + "big.png").Count);

		// The stale copy handed out first stays usable when the fresh one replaces it in memory.
		File.SetLastWriteTimeUtc(cached, DateTime.UtcNow.AddHours(-121));
		var twice = Download(root + "big.png", false, true);
		Assert.Equal(2, twice.Count);
		Assert.True(twice[0] != null);
	}

	[Fact]
	public void TextIsFetchedWithTheDayStampAndAFailureNeverCallsBack()
	{
		files["/news.txt"] = System.Text.Encoding.UTF8.GetBytes("Hello players");
		Serve();
		Launch(1);
		var got = new List<string>();
		WelrinorSingleton<DownloadText>.Instance.Download(root + "news.txt", got.Add);
		WelrinorSingleton<DownloadText>.Instance.Download(root + "missing.txt", got.Add);
		Host.Run(0.2f);
		Assert.Equal(new[] { "Hello players" }, got);
		// The text request carries the local date as yyyyMMdd. missing.txt gets a 404 and never
		// calls back.
		Assert.Contains("/news.txt?dtDay=" + DateTime.Now.ToString("yyyyMMdd"), requests);
	}

	[Fact]
	public void ScreenshotsHandBackTheBorderedTextureAndWriteThePng()
	{
		Launch(1);
		var shot = WelrinorSingleton<Screenshot>.Instance;
		Texture2D captured = null;
		string path = null;
		shot.ScreenCaptured += t => captured = t;
		shot.ScreenshotCompleted += p => path = p;
		shot.CaptureScreen(4);
		shot.Capture("shot.png");
		Host.Run(0.2f);
		// A border of 4 adds 8 to each side length, 4 on each edge: a 100-pixel-wide screen gives
		// 108.
		Assert.Equal(new[] { Screen.width + 8, Screen.height + 8 }, new[] { captured.width, captured.height });
		Assert.Equal(Path.Combine(Folder, "shot.png"), path);
		var png = new Texture2D(2, 2, TextureFormat.ARGB32, false);
		Assert.True(png.LoadImage(File.ReadAllBytes(path)));
		// The PNG on disk has the plain screen width, without the border.
		Assert.Equal(Screen.width, png.width);

		// A second capture under the same name removes the old file before the new one is written.
		shot.Capture("shot.png");
		// The old file is gone as soon as Capture returns, and the new one appears only after host
		// frames run.
		Assert.False(File.Exists(path));
		Host.Run(0.2f);
		Assert.True(File.Exists(path));
	}

	/// <summary>
	/// The listener is closed first, so its thread leaves its loop before the base cleanup runs.
	/// </summary>
	public override void Dispose()
	{
		server?.Close();
		base.Dispose();
	}
}
