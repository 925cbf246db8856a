// Stand-in for the Unity engine: the host-only API (used by example/ and the tests, never by the
// scripts). It runs frames (Start, Update, coroutines, tweens, end of frame), loads scenes, sends
// pause/resume/quit, and resets all engine state for a fresh run on a given data folder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
	public static class Host
	{
		/// <summary>Seconds of game time that one frame lasts.</summary>
		public const float FrameTime = 0.05f;

		/// <summary>When set, each frame lasts its FrameTime of wall-clock time too, as on a device.</summary>
		public static bool RealTime;

		/// <summary>Every line the engine logged since the last Reset.</summary>
		public static readonly List<string> Log = new List<string>();

		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Action> nextFrame = new List<Action>();
		static int pendingScene = -1;

		/// <summary>Raised each frame after Update, for the plug-in stand-ins driven by the frame loop.</summary>
		internal static event Action Updating;

		/// <summary>Raised by Reset, for the stand-ins that keep state of their own.</summary>
		internal static event Action Resetting;

		/// <summary>Forgets every object, coroutine, tween and setting; PlayerPrefs are read again from dataFolder.</summary>
		public static void Reset(string dataFolder)
		{
			// The scene's objects are destroyed as on a scene change, then anything left is dropped.
			foreach (var go in objects.Where(o => o.transform.parent == null).ToArray())
			{
				go.DestroyNow();
			}
			foreach (var go in objects)
			{
				go.destroyed = true;
				foreach (var c in go.Components)
				{
					c.destroyed = true;
				}
			}
			objects.Clear();
			coroutines.Clear();
			nextFrame.Clear();
			Log.Clear();
			pendingScene = -1;
			Directory.CreateDirectory(dataFolder);
			Application.persistentDataPath = dataFolder;
			Time.Reset();
			Input.touches.Clear();
			SceneManager.activeScene = new Scene(0);
			PlayerPrefs.Load();
			if (Resetting != null)
			{
				Resetting();
			}
		}

		/// <summary>Runs the given action at the start of the next frame (a device answering later).</summary>
		internal static void OnNextFrame(Action action)
		{
			nextFrame.Add(action);
		}

		// An id the device makes once and keeps in its data folder.
		internal static string KeptId(string file)
		{
			string path = Path.Combine(Application.persistentDataPath, file);
			if (!File.Exists(path))
			{
				File.WriteAllText(path, Guid.NewGuid().ToString());
			}
			return File.ReadAllText(path);
		}

		internal static void RequestScene(int buildIndex)
		{
			pendingScene = buildIndex;
		}

		static IEnumerable<MonoBehaviour> Behaviours()
		{
			return objects.ToArray().SelectMany(o => o.Components.OfType<MonoBehaviour>().ToArray());
		}

		/// <summary>Runs one frame.</summary>
		public static void Frame()
		{
			if (RealTime)
			{
				Thread.Sleep((int)(FrameTime * 1000));
			}
			Time.Advance(FrameTime);
			var actions = nextFrame.ToArray();
			nextFrame.Clear();
			foreach (var action in actions)
			{
				Guarded(action);
			}
			if (pendingScene >= 0)
			{
				LoadPendingScene();
			}
			foreach (var mb in Behaviours().Where(b => !b.started && b.isActiveAndEnabled))
			{
				mb.started = true;
				mb.SendMessage("Start");
			}
			foreach (var mb in Behaviours().Where(b => b.started && b.isActiveAndEnabled))
			{
				mb.SendMessage("Update");
			}
			if (Updating != null)
			{
				Guarded(Updating);
			}
			foreach (var co in coroutines.ToArray())
			{
				if (!(co.waitingOn is WaitForEndOfFrame))
				{
					Resume(co);
				}
			}
			foreach (var co in coroutines.ToArray())
			{
				if (co.waitingOn is WaitForEndOfFrame)
				{
					co.waitingOn = null;
					Step(co);
				}
			}
			coroutines.RemoveAll(c => c.done);
		}

		// As in Unity, an exception is logged and the frame goes on.
		static void Guarded(Action action)
		{
			try
			{
				action();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		/// <summary>Runs frames for the given seconds of game time.</summary>
		public static void Run(float seconds)
		{
			for (float t = 0; t < seconds - FrameTime / 2; t += FrameTime)
			{
				Frame();
			}
		}

		/// <summary>The player leaves the app: OnApplicationPause(true) to every active behaviour.</summary>
		public static void Pause()
		{
			Send("OnApplicationPause", true);
		}

		/// <summary>The player comes back: OnApplicationPause(false).</summary>
		public static void Resume()
		{
			Send("OnApplicationPause", false);
		}

		/// <summary>The app quits: OnApplicationQuit, then PlayerPrefs are written.</summary>
		public static void Quit()
		{
			Send("OnApplicationQuit");
			PlayerPrefs.Save();
		}

		/// <summary>Clicks the Button of the first active object with that name; false when there is none.</summary>
		public static bool Click(string name)
		{
			var button = objects.Where(o => o.name == name && o.activeInHierarchy).Select(o => o.GetComponent<Button>()).FirstOrDefault(b => b != null);
			if (button == null || !button.interactable)
			{
				return false;
			}
			button.onClick.Invoke();
			return true;
		}

		/// <summary>The first active object with that name, or null.</summary>
		public static GameObject Find(string name)
		{
			return objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
		}

		internal static void Send(string message, params object[] args)
		{
			foreach (var mb in Behaviours().Where(b => b.awoken && b.gameObject.activeInHierarchy))
			{
				mb.SendMessage(message, args);
			}
		}

		static void LoadPendingScene()
		{
			int index = pendingScene;
			pendingScene = -1;
			foreach (var go in objects.Where(o => o.transform.parent == null && !o.keepOnLoad).ToArray())
			{
				go.DestroyNow();
			}
			SceneManager.activeScene = new Scene(index);
			Debug.Log("Scene loaded: " + index);
			SceneManager.RaiseSceneLoaded(SceneManager.activeScene);
			Send("OnLevelWasLoaded", index);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = owner, methodName = methodName };
			co.stack.Push(routine);
			coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, string methodName)
		{
			foreach (var co in coroutines.Where(c => c.owner == owner && (methodName == null || c.methodName == methodName)))
			{
				co.done = true;
			}
		}

		// Resumes a coroutine when what it waits on is over.
		static void Resume(Coroutine co)
		{
			if (co.done)
			{
				return;
			}
			switch (co.waitingOn)
			{
				case WaitForSeconds _:
					if (Time.time < co.resumeAt)
					{
						return;
					}
					break;
				case Coroutine other:
					if (!other.done)
					{
						return;
					}
					break;
				case WWW www:
					if (!www.isDone)
					{
						return;
					}
					break;
			}
			if (co.yieldFrame == Time.frameCount && !(co.waitingOn is WaitForSeconds))
			{
				// What yields during a frame resumes in the next one.
				return;
			}
			co.waitingOn = null;
			Step(co);
		}

		// Runs the coroutine to its next yield.
		static void Step(Coroutine co)
		{
			while (!co.done)
			{
				if (co.owner == null || !co.owner.gameObject.activeInHierarchy)
				{
					co.done = true;
					return;
				}
				var routine = co.stack.Peek();
				bool more;
				try
				{
					more = routine.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					co.done = true;
					return;
				}
				if (!more)
				{
					co.stack.Pop();
					if (co.stack.Count == 0)
					{
						co.done = true;
						return;
					}
					continue;
				}
				var current = routine.Current;
				if (current is IEnumerator nested)
				{
					co.stack.Push(nested);
					continue;
				}
				if (current is WaitForSeconds wait)
				{
					co.resumeAt = Time.time + wait.seconds;
				}
				co.waitingOn = current;
				co.yieldFrame = Time.frameCount;
				return;
			}
		}
	}
}
