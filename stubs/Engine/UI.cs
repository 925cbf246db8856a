// Stand-in for the Unity engine: the UI components, events, event-system interfaces, TextMeshPro
// text and scene management that the scripts use. Nothing is drawn; the components keep their state.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	/// <summary>
	/// Keeps UI state only, with no layout, drawing or raycasting. Button clicks reach their
	/// listeners through UnityEvent.Invoke, and SceneManager hands scene requests to Host, which
	/// raises sceneLoaded after loading.
	/// </summary>
	public sealed class Canvas : Behaviour
	{
	}

	public sealed class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;

		public bool blocksRaycasts { get; set; } = true;
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call)
		{
			listeners.Add(call);
		}

		public void Invoke()
		{
			foreach (var call in listeners.ToArray())
			{
				call();
			}
		}
	}
}

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour
	{
	}

	public class BaseEventData
	{
	}

	public class PointerEventData : BaseEventData
	{
		public GameObject pointerEnter { get; set; }

		public GameObject pointerDrag { get; set; }

		public Vector2 position { get; set; }

		public Camera pressEventCamera { get; set; }
	}

	public interface IEventSystemHandler
	{
	}

	public interface IBeginDragHandler : IEventSystemHandler
	{
		void OnBeginDrag(PointerEventData eventData);
	}

	public interface IDragHandler : IEventSystemHandler
	{
		void OnDrag(PointerEventData eventData);
	}

	public interface IEndDragHandler : IEventSystemHandler
	{
		void OnEndDrag(PointerEventData eventData);
	}

	public interface IDropHandler : IEventSystemHandler
	{
		void OnDrop(PointerEventData eventData);
	}

	public interface IPointerEnterHandler : IEventSystemHandler
	{
		void OnPointerEnter(PointerEventData eventData);
	}

	public interface IPointerExitHandler : IEventSystemHandler
	{
		void OnPointerExit(PointerEventData eventData);
	}
}

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		public virtual Color color { get; set; } = Color.white;

		public RectTransform rectTransform
		{
			get { return transform as RectTransform; }
		}

		/// <summary>The fade is the renderer's, which is not rebuilt.</summary>
		public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
		{
		}
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class Image : MaskableGraphic
	{
		public Sprite sprite { get; set; }

		public Sprite overrideSprite { get; set; }
	}

	public class Text : MaskableGraphic
	{
		public virtual string text { get; set; }
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable { get; set; } = true;
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent
		{
		}

		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
	}

	public abstract class LayoutGroup : UIBehaviour
	{
	}

	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
		public float spacing { get; set; }
	}

	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
	{
	}
}

namespace TMPro
{
	public abstract class TMP_Text : UnityEngine.UI.MaskableGraphic
	{
		public virtual string text { get; set; }
	}

	public class TextMeshProUGUI : TMP_Text
	{
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single
	}

	public struct Scene
	{
		internal Scene(int buildIndex)
		{
			this.buildIndex = buildIndex;
		}

		public int buildIndex { get; }

		/// <summary>
		/// Built from the build index, whereas Unity gives the scene asset's name.
		/// </summary>
		public string name
		{
			get { return "Scene" + buildIndex; }
		}
	}

	public class SceneManager
	{
		internal static Scene activeScene;

		/// <summary>Raised when a scene has loaded; the host builds the new scene's objects here.</summary>
		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		public static Scene GetActiveScene()
		{
			return activeScene;
		}

		// As in Unity, the scene changes at the start of the next frame.
		public static void LoadScene(int sceneBuildIndex)
		{
			Host.RequestScene(sceneBuildIndex);
		}

		internal static void RaiseSceneLoaded(Scene scene)
		{
			if (sceneLoaded != null)
			{
				sceneLoaded(scene, LoadSceneMode.Single);
			}
		}
	}
}
