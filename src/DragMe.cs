/*
 * Lets a UI Image be dragged by showing a half-scale copy of its sprite that follows the pointer.
 * OnBeginDrag builds the icon under the nearest parent Canvas, and OnDrag moves it through
 * SetDraggedPosition. OnEndDrag, OnDestroy or resuming from pause destroy the icon. m_DraggingIcon
 * is the shared state: null means no drag is in progress, and every handler checks it first.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof (Image))]
public class DragMe : MonoBehaviour,
                      IBeginDragHandler,
                      IDragHandler,
                      IEndDragHandler
{
    private const float DRAG_ICON_SCALE = 0.5f;

    //reference to my dragging icon
    private GameObject m_DraggingIcon; 
    //reference to the plane on which I drag
    private RectTransform m_DraggingPlane;

    public bool dragOnSurfaces = true;


    public void OnBeginDrag(PointerEventData eventData)
    {
        // Without a parent Canvas no icon is created, so the later OnDrag and OnEndDrag calls see
        // a null icon and do nothing.
        var canvas = FindInParents<Canvas>(gameObject);  
        if (canvas == null)
            return;
  
        //Create dragging icon
        m_DraggingIcon = new GameObject("icon");
        m_DraggingIcon.transform.SetParent(canvas.transform, false);
        // The last sibling is drawn above the Canvas's other children, so the icon stays on top.
        m_DraggingIcon.transform.SetAsLastSibling();
        var image = m_DraggingIcon.AddComponent<Image>();
        var group = m_DraggingIcon.AddComponent<CanvasGroup>();
        // Lets raycasts pass through the icon so that the object under the pointer, such as a drop
        // target, still receives pointerEnter and OnDrop.
        group.blocksRaycasts = false;
        image.sprite = GetComponent<Image>().sprite;
        // The size comes from the sprite's pixel rect times DRAG_ICON_SCALE, so a 200x100 sprite
        // gives a 100x50 icon.
        image.rectTransform.sizeDelta = new Vector2(image.sprite.rect.width*DRAG_ICON_SCALE, image.sprite.rect.height*DRAG_ICON_SCALE);

        // With dragOnSurfaces the icon starts aligned to this object and then follows whatever
        // RectTransform the pointer enters; otherwise it stays on the canvas plane.
        if (dragOnSurfaces)
            m_DraggingPlane = transform as RectTransform;
        else
            m_DraggingPlane = canvas.transform as RectTransform;

        SetDraggedPosition(eventData);
    }

    public void OnDrag(PointerEventData data)
    {
        if (m_DraggingIcon != null)
            SetDraggedPosition(data);
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (m_DraggingIcon != null && !pauseStatus)
            Destroy(m_DraggingIcon);
    }

    void OnDestroy()
    {
        if (m_DraggingIcon != null)
            Destroy(m_DraggingIcon);
    }

    private void SetDraggedPosition(PointerEventData data)
    {
        if (dragOnSurfaces && data.pointerEnter != null && data.pointerEnter.transform as RectTransform != null)
            m_DraggingPlane = data.pointerEnter.transform as RectTransform;

        var rt = m_DraggingIcon.GetComponent<RectTransform>();
        Vector3 globalMousePos;
        // The position only updates when the screen point projects onto the plane; otherwise the
        // icon keeps its last position.
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(m_DraggingPlane, data.position, data.pressEventCamera, out globalMousePos))
        {
            rt.position = globalMousePos;
            // Copying the plane's rotation makes the icon lie flat on a tilted surface.
            rt.rotation = m_DraggingPlane.rotation;
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (m_DraggingIcon != null)
            Destroy(m_DraggingIcon);
    }

    //http://forum.unity3d.com/threads/how-do-i-find-components-in-parent-objects.262951/#post-1752626
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null) return null;
        var comp = go.GetComponent<T>();

        if (comp != null)
            return comp;

        var t = go.transform.parent;
        // Walks up to the root and returns null if no ancestor has a T component.
        while (t != null && comp == null)
        {
            comp = t.gameObject.GetComponent<T>();
            t = t.parent;
        }
        return comp;
    }
}
