/*
 * Lets a UI element be dragged by the pointer. OnBeginDrag stores the offset between element and
 * pointer, OnDrag keeps that offset, and OnEndDrag closes the drag; isDrag links the three so drag
 * and end only act after an accepted begin.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// UI拖拽：按住拖动时RectTransform跟随指针移动
/// </summary>
public class UIDragItem : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public UnityEvent OnBeginDragEvent = new UnityEvent();
    public UnityEvent OnEndDragEvent = new UnityEvent();

    private RectTransform rectTransform;
    //指针与物体位置的偏移，拖动时保持不变
    private Vector3 offset;
    private bool isDrag;

    private void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!enabled)
        {
            return;
        }
        if (rectTransform == null)
        {
            rectTransform = GetComponent<RectTransform>();
        }
        isDrag = true;
        // Example: element at (100,50), pointer at (90,40) gives offset (10,10); when the pointer
        // reaches (200,100) the element sits at (210,110), so it doesn't jump under the pointer.
        offset = rectTransform.position - (Vector3)eventData.position;
        OnBeginDragEvent?.Invoke();
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!enabled || !isDrag)
        {
            return;
        }
        rectTransform.position = (Vector3)eventData.position + offset;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // A drag that began while disabled never set isDrag, so its end raises no event; one
        // already under way still ends even if the component was disabled meanwhile.
        if (!isDrag)
        {
            return;
        }
        isDrag = false;
        OnEndDragEvent?.Invoke();
    }
}
