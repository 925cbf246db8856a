// Stand-in for the Unity engine: values (vectors, colours, rects), Mathf, Random, Time, Debug and
// the device facts (Application, Screen, SystemInfo, Input). The screen is a blank one of a fixed
// size; device facts that a run may set come from STUB_* environment variables.
using System;
using System.IO;
using NumQ = System.Numerics.Quaternion;
using NumV = System.Numerics.Vector3;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero
		{
			get { return new Vector2(0, 0); }
		}

		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
		public static Vector2 operator *(float d, Vector2 a) { return a * d; }
		public static Vector2 operator /(Vector2 a, float d) { return new Vector2(a.x / d, a.y / d); }
		/// <summary>
		/// Compares exactly, unlike Unity, where == on vectors is also true for ones that are only
		/// approximately equal.
		/// </summary>
		public static bool operator ==(Vector2 lhs, Vector2 rhs) { return lhs.x == rhs.x && lhs.y == rhs.y; }
		public static bool operator !=(Vector2 lhs, Vector2 rhs) { return !(lhs == rhs); }

		public override bool Equals(object other)
		{
			return other is Vector2 v && this == v;
		}

		public override int GetHashCode()
		{
			return HashCode.Combine(x, y);
		}
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 up
		{
			get { return new Vector3(0, 1, 0); }
		}

		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }

		internal NumV Num
		{
			get { return new NumV(x, y, z); }
		}
	}

	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		static Quaternion From(NumQ q)
		{
			return new Quaternion(q.X, q.Y, q.Z, q.W);
		}

		// Unity turns about z, then x, then y, as yaw-pitch-roll does.
		public static Quaternion Euler(Vector3 euler)
		{
			const float rad = MathF.PI / 180f;
			return From(NumQ.CreateFromYawPitchRoll(euler.y * rad, euler.x * rad, euler.z * rad));
		}

		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			if (forward.Num.LengthSquared() == 0)
			{
				return new Quaternion(0, 0, 0, 1);
			}
			var z = NumV.Normalize(forward.Num);
			var x = NumV.Normalize(NumV.Cross(upwards.Num, z));
			var y = NumV.Cross(z, x);
			var m = new System.Numerics.Matrix4x4(x.X, x.Y, x.Z, 0, y.X, y.Y, y.Z, 0, z.X, z.Y, z.Z, 0, 0, 0, 0, 1);
			return From(NumQ.CreateFromRotationMatrix(m));
		}

		public static Vector3 operator *(Quaternion rotation, Vector3 point)
		{
			var v = NumV.Transform(point.Num, new NumQ(rotation.x, rotation.y, rotation.z, rotation.w));
			return new Vector3(v.X, v.Y, v.Z);
		}
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public Color(float r, float g, float b) : this(r, g, b, 1f)
		{
		}

		public static Color yellow
		{
			get { return new Color(1f, 0.92156863f, 0.015686275f, 1f); }
		}

		public static Color white
		{
			get { return new Color(1f, 1f, 1f, 1f); }
		}
	}

	public struct Rect
	{
		public float x;
		public float y;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public float width { get; set; }

		public float height { get; set; }

		public bool Contains(Vector2 point)
		{
			return point.x >= x && point.x < x + width && point.y >= y && point.y < y + height;
		}

		public override string ToString()
		{
			return string.Format("(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height);
		}
	}

	public struct Mathf
	{
		public static float Clamp(float value, float min, float max)
		{
			return value < min ? min : value > max ? max : value;
		}

		public static float Max(float a, float b)
		{
			return Math.Max(a, b);
		}

		public static float Lerp(float a, float b, float t)
		{
			return a + (b - a) * Clamp(t, 0f, 1f);
		}

		public static float Abs(float f)
		{
			return Math.Abs(f);
		}
	}

	public sealed class Random
	{
		static System.Random random = new System.Random();

		/// <summary>
		/// A seed repeats this stub's own sequence, not the numbers Unity gives for that seed.
		/// </summary>
		public static void InitState(int seed)
		{
			random = new System.Random(seed);
		}

		/// <summary>
		/// Never returns max, since NextDouble stays below 1, unlike Unity, whose float Range may
		/// return max itself.
		/// </summary>
		public static float Range(float min, float max)
		{
			return min + (float)random.NextDouble() * (max - min);
		}

		public static int Range(int min, int max)
		{
			return max <= min ? min : random.Next(min, max);
		}
	}

	public class Time
	{
		public static float time { get; private set; }

		public static float unscaledTime { get; private set; }

		public static float unscaledDeltaTime { get; private set; }

		public static float deltaTime { get; private set; }

		public static float timeScale { get; set; } = 1f;

		public static int frameCount { get; private set; }

		// The stand-in's frames are its clock, so real time is unscaled time.
		public static float realtimeSinceStartup
		{
			get { return unscaledTime; }
		}

		/// <summary>
		/// deltaTime is seconds times timeScale with no cap, unlike Unity, which caps it at
		/// Time.maximumDeltaTime; for example, 0.5 seconds at timeScale 2 gives a deltaTime of 1.
		/// </summary>
		internal static void Advance(float seconds)
		{
			frameCount++;
			unscaledDeltaTime = seconds;
			unscaledTime += seconds;
			deltaTime = seconds * timeScale;
			time += deltaTime;
		}

		internal static void Reset()
		{
			time = unscaledTime = unscaledDeltaTime = deltaTime = 0;
			timeScale = 1f;
			frameCount = 0;
		}
	}

	public class Debug
	{
		static void Write(string level, object message)
		{
			string line = level + message;
			Host.Log.Add(line);
			Console.WriteLine(line);
		}

		public static void Log(object message)
		{
			Write("", message);
		}

		public static void LogWarning(object message)
		{
			Write("Warning: ", message);
		}

		public static void LogError(object message)
		{
			Write("Error: ", message);
		}

		public static void LogException(Exception exception)
		{
			Write("Exception: ", exception);
		}
	}

	public enum RuntimePlatform
	{
		Android
	}

	public enum SystemLanguage
	{
		English,
		French,
		German,
		Spanish
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork
	}

	public enum DeviceType
	{
		Handheld
	}

	public enum TextAnchor
	{
		LowerRight
	}

	public class Application
	{
		public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);

		public static string persistentDataPath { get; internal set; } = Path.GetTempPath();

		public static RuntimePlatform platform
		{
			get { return RuntimePlatform.Android; }
		}

		public static bool isEditor
		{
			get { return false; }
		}

		public static string identifier
		{
			get { return "com.examplestudio.BabyBubbleBird"; }
		}

		public static string version
		{
			get { return Environment.GetEnvironmentVariable("STUB_APP_VERSION") ?? "1.0"; }
		}

		/// <summary>Setting: the phone's language (STUB_LANGUAGE, default English).</summary>
		public static SystemLanguage systemLanguage = Enum.TryParse(Environment.GetEnvironmentVariable("STUB_LANGUAGE"), out SystemLanguage l) ? l : SystemLanguage.English;

		/// <summary>Setting: the network (STUB_REACHABILITY, default ReachableViaLocalAreaNetwork).</summary>
		public static NetworkReachability internetReachability = Enum.TryParse(Environment.GetEnvironmentVariable("STUB_REACHABILITY"), out NetworkReachability r) ? r : NetworkReachability.ReachableViaLocalAreaNetwork;

		/// <summary>Setting: the advertising id (STUB_ADVERTISING_ID); null makes one per data folder, empty means none.</summary>
		public static string advertisingId = Environment.GetEnvironmentVariable("STUB_ADVERTISING_ID");

		// The device answers on the next frame, as a phone answers later.
		public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback delegateMethod)
		{
			string id = advertisingId ?? Host.KeptId("advertising.id");
			Host.OnNextFrame(() => delegateMethod(id, !string.IsNullOrEmpty(id), string.IsNullOrEmpty(id) ? "no advertising id" : null));
			return true;
		}

		/// <summary>
		/// Only logs the address, unlike Unity, which hands it to the device to open.
		/// </summary>
		public static void OpenURL(string url)
		{
			Debug.Log("[device] open url: " + url);
		}

		// The screen of the stand-in is blank: the file is a blank PNG of the screen's size.
		public static void CaptureScreenshot(string filename)
		{
			var tex = new Texture2D(Screen.width, Screen.height, TextureFormat.ARGB32, false);
			File.WriteAllBytes(Path.Combine(persistentDataPath, filename), tex.EncodeToPNG());
		}
	}

	public struct Resolution
	{
		public int width;
		public int height;

		public override string ToString()
		{
			return width + " x " + height + " @ 60Hz";
		}
	}

	public sealed class Screen
	{
		public static int width
		{
			get { return 360; }
		}

		public static int height
		{
			get { return 640; }
		}

		public static Resolution currentResolution
		{
			get { return new Resolution { width = width, height = height }; }
		}
	}

	public sealed class SystemInfo
	{
		public static string deviceModel
		{
			get { return "Stand-in phone"; }
		}

		public static string deviceName
		{
			get { return Environment.MachineName; }
		}

		public static DeviceType deviceType
		{
			get { return DeviceType.Handheld; }
		}

		public static string operatingSystem
		{
			get { return "Android (stand-in)"; }
		}

		public static int processorCount
		{
			get { return Environment.ProcessorCount; }
		}

		public static string deviceUniqueIdentifier
		{
			get { return Host.KeptId("device.id"); }
		}
	}

	public sealed class Caching
	{
		public static bool ready
		{
			get { return true; }
		}
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch
	{
		public TouchPhase phase { get; set; }

		public Vector2 position { get; set; }

		public Vector2 deltaPosition { get; set; }
	}

	/// <summary>Touches come from the host, which sets Input.touches.</summary>
	public class Input
	{
		public static readonly System.Collections.Generic.List<Touch> touches = new System.Collections.Generic.List<Touch>();

		public static int touchCount
		{
			get { return touches.Count; }
		}

		public static Touch GetTouch(int index)
		{
			return touches[index];
		}
	}

	/// <summary>No art is packed into this build, so nothing loads.</summary>
	public class Resources
	{
		public static T Load<T>(string path) where T : Object
		{
			return null;
		}
	}

	public sealed class Camera : Behaviour
	{
		static Camera mainCamera;

		public static Camera main
		{
			get
			{
				// Makes a camera when none exists, unlike Unity, where Camera.main is null without
				// a camera tagged MainCamera.
				if (mainCamera == null)
				{
					mainCamera = new GameObject("Main Camera").AddComponent<Camera>();
				}
				return mainCamera;
			}
		}

		// The camera of the stand-in looks straight at the canvas: world x and y are pixels.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			return position;
		}
	}
}
