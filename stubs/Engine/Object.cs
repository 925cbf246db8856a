// Stand-in for the Unity engine: objects, components, game objects and the hierarchy. Only what the
// scripts use, working as Unity does: Unity's "destroyed object == null", SetActive with
// OnEnable/OnDisable, AddComponent honouring RequireComponent, and messages sent by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Imitates Unity's object model in memory: each GameObject joins Host's object list when it is
	/// built, with a RectTransform as its first component, and leaves that list when it is
	/// destroyed. A destroyed object compares equal to null. Activation changes walk the hierarchy,
	/// sending Awake, OnEnable and OnDisable by reflection. Destroy acts at once, whereas Unity
	/// defers destruction to the end of the current update loop.
	/// </summary>
	public class Object
	{
		internal bool destroyed;

		public string name { get; set; }

		public static void Destroy(Object obj)
		{
			if (obj is GameObject go)
			{
				go.DestroyNow();
			}
			else if (obj is Component c)
			{
				// A Transform is removed here like any other component, whereas Unity refuses to
				// destroy one and logs an error.
				c.gameObject.RemoveComponent(c);
			}
			else if (!(obj is null))
			{
				obj.destroyed = true;
			}
		}

		/// <summary>
		/// Marks the root of the target's hierarchy, so a child keeps its whole tree; Unity honours
		/// only root objects and warns for others.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null)
			{
				go.Root().keepOnLoad = true;
			}
		}

		// Every live component of that kind, for the stand-ins that the frame loop drives.
		internal static T[] FindAll<T>()
		{
			return Host.objects.ToArray().SelectMany(o => o.Components.OfType<T>()).ToArray();
		}

		static bool IsNull(Object o)
		{
			return o is null || o.destroyed;
		}

		public static bool operator ==(Object x, Object y)
		{
			if (IsNull(x) || IsNull(y))
			{
				return IsNull(x) && IsNull(y);
			}
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		public override bool Equals(object other)
		{
			return other is Object o ? this == o : other == null && destroyed;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>
		/// Gives the name alone, whereas Unity appends the type in parentheses.
		/// </summary>
		public override string ToString()
		{
			return name;
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type[] types;

		public RequireComponent(Type requiredComponent)
		{
			types = new[] { requiredComponent };
		}

		public RequireComponent(Type requiredComponent, Type requiredComponent2)
		{
			types = new[] { requiredComponent, requiredComponent2 };
		}
	}

	public sealed class ExecuteInEditMode : Attribute
	{
	}

	public sealed class HideInInspector : Attribute
	{
	}

	public sealed class SerializeField : Attribute
	{
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return gameObject.GetComponentsInChildren<T>().FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return gameObject.GetComponentsInChildren<T>(includeInactive);
		}
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value)
				{
					return;
				}
				isEnabled = value;
				if (gameObject.activeInHierarchy)
				{
					EnabledChanged(value);
				}
			}
		}

		internal virtual void EnabledChanged(bool value)
		{
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;

		internal bool isActiveAndEnabled
		{
			get { return !destroyed && enabled && gameObject.activeInHierarchy; }
		}

		internal override void EnabledChanged(bool value)
		{
			if (awoken)
			{
				SendMessage(value ? "OnEnable" : "OnDisable");
			}
		}

		static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

		// Unity calls a message on the most derived class that declares it, whatever its access.
		internal static MethodInfo FindMethod(Type type, string message)
		{
			lock (messages)
			{
				if (!messages.TryGetValue((type, message), out var method))
				{
					for (var t = type; t != null && method == null; t = t.BaseType)
					{
						method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(m => m.Name == message);
					}
					messages[(type, message)] = method;
				}
				return method;
			}
		}

		internal bool SendMessage(string message, params object[] args)
		{
			var method = FindMethod(GetType(), message);
			if (method == null || destroyed)
			{
				return false;
			}
			try
			{
				method.Invoke(this, method.GetParameters().Length == 0 ? null : args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
			return true;
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Host.StartCoroutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		/// <summary>
		/// A name with no matching method throws a NullReferenceException here, whereas Unity logs
		/// an error instead.
		/// </summary>
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var method = FindMethod(GetType(), methodName);
			var routine = (IEnumerator)method.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
			return Host.StartCoroutine(this, routine, methodName);
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null)
			{
				routine.done = true;
			}
		}

		// As in Unity, only coroutines started by that name stop.
		public void StopCoroutine(string methodName)
		{
			Host.StopCoroutines(this, methodName);
		}

		public void StopAllCoroutines()
		{
			Host.StopCoroutines(this, null);
		}
	}

	public sealed class GameObject : Object
	{
		readonly List<Component> components = new List<Component>();
		bool activeSelf_ = true;
		internal bool keepOnLoad;

		public GameObject(string name)
		{
			this.name = name;
			var t = new RectTransform();
			t.gameObject = this;
			t.name = name;
			components.Add(t);
			Host.objects.Add(this);
		}

		public Transform transform
		{
			get { return (Transform)components[0]; }
		}

		public bool activeSelf
		{
			get { return activeSelf_; }
		}

		internal bool activeInHierarchy
		{
			get { return !destroyed && activeSelf_ && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		internal GameObject Root()
		{
			var t = transform;
			while (t.parent != null)
			{
				t = t.parent;
			}
			return t.gameObject;
		}

		public void SetActive(bool value)
		{
			if (activeSelf_ == value || destroyed)
			{
				return;
			}
			bool before = activeInHierarchy;
			if (!value)
			{
				// OnDisable runs while the object still counts as active, as in Unity.
				if (before)
				{
					SendToHierarchy(false);
				}
				activeSelf_ = false;
				return;
			}
			activeSelf_ = true;
			if (!before && activeInHierarchy)
			{
				SendToHierarchy(true);
			}
		}

		// Sends Awake (the first time) and OnEnable, or OnDisable and stops coroutines, to this
		// object and its active children.
		internal void SendToHierarchy(bool enable)
		{
			foreach (var c in components.ToArray())
			{
				if (c is MonoBehaviour mb && !mb.destroyed)
				{
					if (enable)
					{
						Wake(mb);
					}
					else
					{
						if (mb.enabled && mb.awoken)
						{
							mb.SendMessage("OnDisable");
						}
						Host.StopCoroutines(mb, null);
					}
				}
			}
			foreach (Transform child in transform.children.ToArray())
			{
				if (child.gameObject.activeSelf)
				{
					child.gameObject.SendToHierarchy(enable);
				}
			}
		}

		static void Wake(MonoBehaviour mb)
		{
			if (!mb.awoken)
			{
				mb.awoken = true;
				mb.SendMessage("Awake");
			}
			if (mb.enabled && mb.gameObject.activeInHierarchy && !mb.destroyed)
			{
				mb.SendMessage("OnEnable");
			}
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		internal Component AddComponent(Type type)
		{
			foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (var r in required.types)
				{
					if (components.All(c => !r.IsInstanceOfType(c)))
					{
						AddComponent(r);
					}
				}
			}
			var component = (Component)Activator.CreateInstance(type, true);
			component.gameObject = this;
			component.name = name;
			components.Add(component);
			if (component is MonoBehaviour mb && activeInHierarchy)
			{
				Wake(mb);
			}
			return component;
		}

		internal void RemoveComponent(Component c)
		{
			if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed)
			{
				if (activeInHierarchy && mb.enabled)
				{
					mb.SendMessage("OnDisable");
				}
				mb.SendMessage("OnDestroy");
				Host.StopCoroutines(mb, null);
			}
			c.destroyed = true;
			components.Remove(c);
		}

		internal void DestroyNow()
		{
			if (destroyed)
			{
				return;
			}
			if (activeInHierarchy)
			{
				SendToHierarchy(false);
			}
			foreach (var c in components.OfType<MonoBehaviour>().Where(m => m.awoken).ToArray())
			{
				c.SendMessage("OnDestroy");
			}
			foreach (Transform child in transform.children.ToArray())
			{
				child.gameObject.DestroyNow();
			}
			foreach (var c in components)
			{
				c.destroyed = true;
			}
			destroyed = true;
			transform.SetParent(null, false);
			Host.objects.Remove(this);
		}

		internal IEnumerable<Component> Components
		{
			get { return components; }
		}

		public T GetComponent<T>()
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		internal T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var found = new List<T>();
			if (includeInactive || activeInHierarchy)
			{
				found.AddRange(components.OfType<T>());
				foreach (Transform child in transform.children)
				{
					found.AddRange(child.gameObject.GetComponentsInChildren<T>(includeInactive));
				}
			}
			return found.ToArray();
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parent_;

		public Vector3 position { get; set; }

		public Quaternion rotation { get; set; } = new Quaternion(0, 0, 0, 1);

		public Transform parent
		{
			get { return parent_; }
			set { SetParent(value, true); }
		}

		/// <summary>
		/// The worldPositionStays argument is ignored. Position and rotation are stored as given
		/// and never combine with the parent's, whereas Unity keeps local values relative to the
		/// parent.
		/// </summary>
		public void SetParent(Transform parent, bool worldPositionStays)
		{
			bool wasActive = gameObject.activeInHierarchy;
			if (parent_ != null)
			{
				parent_.children.Remove(this);
			}
			parent_ = parent;
			if (parent != null)
			{
				parent.children.Add(this);
			}
			bool isActive = gameObject.activeInHierarchy;
			if (wasActive != isActive && !destroyed)
			{
				gameObject.SendToHierarchy(isActive);
			}
		}

		public void SetAsLastSibling()
		{
			if (parent_ != null)
			{
				parent_.children.Remove(this);
				parent_.children.Add(this);
			}
		}

		public Vector3 TransformDirection(Vector3 direction)
		{
			return rotation * direction;
		}

		public IEnumerator GetEnumerator()
		{
			return children.ToList().GetEnumerator();
		}
	}

	// Every object of the stand-in carries a RectTransform, as every object of a UI scene does.
	public sealed class RectTransform : Transform
	{
		public Vector2 sizeDelta { get; set; }

		/// <summary>
		/// Assumes a centred pivot and no rotation, scale or parent offset, which Unity takes into
		/// account; the corner order is the same as Unity's.
		/// </summary>
		public void GetWorldCorners(Vector3[] fourCornersArray)
		{
			float w = sizeDelta.x / 2, h = sizeDelta.y / 2, x = position.x, y = position.y, z = position.z;
			fourCornersArray[0] = new Vector3(x - w, y - h, z);
			fourCornersArray[1] = new Vector3(x - w, y + h, z);
			fourCornersArray[2] = new Vector3(x + w, y + h, z);
			fourCornersArray[3] = new Vector3(x + w, y - h, z);
		}
	}

	public sealed class RectTransformUtility
	{
		// The screen of the stand-in is the canvas plane: a screen point lies at the same x and y.
		public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
		{
			// Ignores cam and succeeds for any non-null rect, whereas Unity can fail when the
			// screen ray misses the rectangle's plane.
			worldPoint = new Vector3(screenPoint.x, screenPoint.y, rect == null ? 0 : rect.position.z);
			return rect != null;
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string methodName;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitingOn;
		internal float resumeAt;
		internal int yieldFrame;
		internal bool done;
	}
}
