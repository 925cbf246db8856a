/*
 * Drop target that tints containerImage while a DragMe is dragged over it and raises
 * objectEntered, objectExited and objectDropped with that DragMe. OnEnable records the image's
 * colour as normalColor, which exit and drop restore. GetDragGameObj finds the DragMe on the
 * event's pointerDrag, and drags without one raise no events.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class DropGameObj : MonoBehaviour,
                            IDropHandler,
                            IPointerEnterHandler,
                            IPointerExitHandler
{
    public Image containerImage;
    
    public Color highlightColor = Color.yellow;
    
    private Color normalColor;
    

    public event Action<DragMe> objectDropped;
    
    public event Action<DragMe> objectEntered;

    public event Action<DragMe> objectExited;


    public void OnEnable()
    {
        // This is read on each enable, so the restore colour is whatever containerImage shows at
        // that moment.
        if (containerImage != null)
            normalColor = containerImage.color;
    }

    

    public void OnDrop(PointerEventData data)
    {
        // The highlight is always reset on drop, even when the dragged object is not a
        // DragMe.
        if (containerImage != null)
            containerImage.color = normalColor;

        DragMe dragGameObj = GetDragGameObj(data);
        if (dragGameObj != null && objectDropped != null)
        {
            objectDropped(dragGameObj);
        }
    }

    public void OnPointerEnter(PointerEventData data)
    {
        DragMe dragGameObj = GetDragGameObj(data);
        // Only a DragMe highlights the target. Other drags are ignored here.
        if (dragGameObj != null)
        {
            if (containerImage != null)
                containerImage.color = highlightColor;

            if (objectEntered != null)
            {
                objectEntered(dragGameObj);
            }
        }
    }

    public void OnPointerExit(PointerEventData data)
    {
        // Unlike enter, exit resets the colour for any pointer, whether or not it is dragging.
        if (containerImage != null)
            containerImage.color = normalColor;

        // A plain hover with no drag gives a null pointerDrag, so no event is raised and nothing
        // is logged.
        DragMe dragGameObj = GetDragGameObj(data);
        if (dragGameObj != null && objectExited != null)
        {
            objectExited(dragGameObj);
        }
    }
    
    /// <summary>
    /// Returns null when nothing is being dragged, and logs an error when the dragged object has no
    /// DragMe.
    /// </summary>
    private DragMe GetDragGameObj(PointerEventData data)
    {
        GameObject go = data.pointerDrag;
        if (go == null)
            return null;

        DragMe dragGameObj = go.GetComponent<DragMe>();
        // Dragging an object without DragMe logs this error on every enter, exit and drop over
        // this target.
        if (dragGameObj == null)
        {
            Debug.LogError("dragging a null sprite");
            return null;
        }

        return dragGameObj;
    }
    
    /// <summary>
    /// Returns the dragged object's Image sprite. It returns null when nothing is dragged, and logs
    /// an error and returns null when the object has no Image.
    /// </summary>
    private Sprite GetDropSprite(PointerEventData data)
    {
        var originalObj = data.pointerDrag;
        if (originalObj == null)
            return null;

        var srcImage = originalObj.GetComponent<Image>();
        if (srcImage == null)
        {
            Debug.LogError("dropped sprite is null");
            return null;
        }

        return srcImage.sprite;
    }    
}
