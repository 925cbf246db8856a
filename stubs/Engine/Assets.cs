// Stand-in for the Unity engine: textures (PNG through the BigGustave package), sprites, the
// sprite renderer and animator (plain: nothing is drawn or animated), PlayerPrefs kept in a file
// under Application.persistentDataPath, and WWW doing real HTTP(S) and file:// requests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using BigGustave;

namespace UnityEngine
{
	public enum TextureFormat
	{
		ARGB32
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }

		public virtual int height { get; set; }
	}

	public sealed class Texture2D : Texture
	{
		byte[] rgba;

		/// <summary>
		/// Format and mipChain are ignored: every pixel is kept as four bytes in RGBA order.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			Resize(width, height);
		}

		void Resize(int w, int h)
		{
			width = w;
			height = h;
			rgba = new byte[w * h * 4];
		}

		public bool LoadImage(byte[] data)
		{
			Png png;
			try
			{
				png = Png.Open(data, (IChunkVisitor)null);
			}
			catch (Exception)
			{
				return false;
			}
			Resize(png.Width, png.Height);
			for (int y = 0; y < height; y++)
			{
				for (int x = 0; x < width; x++)
				{
					var p = png.GetPixel(x, y);
					int i = (y * width + x) * 4;
					rgba[i] = p.R;
					rgba[i + 1] = p.G;
					rgba[i + 2] = p.B;
					rgba[i + 3] = p.A;
				}
			}
			return true;
		}

		public byte[] EncodeToPNG()
		{
			var builder = PngBuilder.Create(width, height, true);
			for (int y = 0; y < height; y++)
			{
				for (int x = 0; x < width; x++)
				{
					int i = (y * width + x) * 4;
					builder.SetPixel(new Pixel(rgba[i], rgba[i + 1], rgba[i + 2], rgba[i + 3], false), x, y);
				}
			}
			return builder.Save();
		}

		// The screen of the stand-in is blank, so what is read is transparent black.
		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int y = destY; y < Math.Min(height, destY + (int)source.height); y++)
			{
				Array.Clear(rgba, (y * width + destX) * 4, Math.Max(0, Math.Min(width - destX, (int)source.width)) * 4);
			}
		}

		/// <summary>
		/// Empty in this stub, unlike Unity, where Apply uploads pixel changes to the GPU; here
		/// pixels only ever live in rgba.
		/// </summary>
		public void Apply()
		{
		}
	}

	public sealed class Sprite : Object
	{
		public Rect rect { get; private set; }

		/// <summary>
		/// Keeps only rect and the texture's name, ignoring the pixels, pivot and pixelsPerUnit,
		/// unlike Unity, whose sprite draws from the texture with that pivot and scale.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			return new Sprite { rect = rect, name = texture.name };
		}
	}

	public class Renderer : Component
	{
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
	}

	/// <summary>Nothing is animated: the animator keeps its speed, and triggers change nothing.</summary>
	public class Animator : Behaviour
	{
		public float speed { get; set; } = 1f;

		public void SetTrigger(string name)
		{
		}
	}

	public class PlayerPrefs
	{
		static Dictionary<string, string> values = new Dictionary<string, string>();

		static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
		}

		internal static void Load()
		{
			values = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
		}

		public static void Save()
		{
			File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
		}

		/// <summary>
		/// Writes the whole file on every change, unlike Unity, which writes prefs to disk on Save
		/// or when the app quits.
		/// </summary>
		static void Set(string key, string value)
		{
			values[key] = value;
			Save();
		}

		static string Get(string key, char type)
		{
			return values.TryGetValue(key, out var v) && v[0] == type ? v.Substring(1) : null;
		}

		public static bool HasKey(string key)
		{
			return values.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			values.Remove(key);
			Save();
		}

		public static int GetInt(string key, int defaultValue)
		{
			var v = Get(key, 'i');
			return v == null ? defaultValue : int.Parse(v);
		}

		public static void SetInt(string key, int value)
		{
			Set(key, "i" + value);
		}

		public static float GetFloat(string key, float defaultValue)
		{
			var v = Get(key, 'f');
			return v == null ? defaultValue : float.Parse(v, System.Globalization.CultureInfo.InvariantCulture);
		}

		public static void SetFloat(string key, float value)
		{
			Set(key, "f" + value.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
		}

		public static string GetString(string key)
		{
			return GetString(key, string.Empty);
		}

		public static string GetString(string key, string defaultValue)
		{
			return Get(key, 's') ?? defaultValue;
		}

		public static void SetString(string key, string value)
		{
			Set(key, "s" + value);
		}
	}

	/// <summary>
	/// A real request, finished before the next frame. STUB_HOSTS ("host=http://127.0.0.1:PORT;...")
	/// sends a request for a listed host to that address instead.
	/// </summary>
	public sealed class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		byte[] bytes = new byte[0];

		public static string Hosts = Environment.GetEnvironmentVariable("STUB_HOSTS") ?? string.Empty;

		public WWW(string url) : this(url, null, null)
		{
		}

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				var uri = Redirect(new Uri(url));
				if (uri.IsFile)
				{
					bytes = File.ReadAllBytes(uri.LocalPath);
					return;
				}
				var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, uri);
				if (postData != null)
				{
					request.Content = new ByteArrayContent(postData);
				}
				foreach (var header in headers ?? new Dictionary<string, string>())
				{
					// The address decides the host; a content header goes with the content.
					if (header.Key == "Host")
					{
						continue;
					}
					if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value))
					{
						request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
					}
				}
				var response = client.Send(request);
				bytes = response.Content.ReadAsByteArrayAsync().Result;
				if (!response.IsSuccessStatusCode)
				{
					error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				error = e.InnerException != null ? e.InnerException.Message : e.Message;
			}
		}

		static Uri Redirect(Uri uri)
		{
			foreach (var entry in Hosts.Split(';').Where(e => e.Contains('=')))
			{
				var parts = entry.Split('=', 2);
				if (parts[0].Trim() == uri.Host)
				{
					return new Uri(new Uri(parts[1].Trim()), uri.PathAndQuery);
				}
			}
			return uri;
		}

		/// <summary>
		/// Always true because the constructor waits for the whole request, unlike Unity, where
		/// isDone stays false until the download ends.
		/// </summary>
		public bool isDone
		{
			get { return true; }
		}

		public string error { get; private set; }

		public string text
		{
			get { return Encoding.UTF8.GetString(bytes); }
		}

		// Data that is no image gives Unity's 8x8 stand-in picture.
		public Texture2D texture
		{
			get
			{
				var tex = new Texture2D(8, 8, TextureFormat.ARGB32, false);
				tex.LoadImage(bytes);
				return tex;
			}
		}

		public void Dispose()
		{
		}

		public static string EscapeURL(string s)
		{
			return WebUtility.UrlEncode(s);
		}
	}
}
