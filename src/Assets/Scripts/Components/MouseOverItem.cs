/*
 * Shows a list of GameObjects only while the pointer is over this UI element: they are hidden in
 * Awake, shown on enter and hidden again on exit.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MouseOverItem : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public List<GameObject> objs;

    void Awake()
    {
        SetItem(false);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        SetItem(true);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        SetItem(false);
    }

    public void SetItem(bool isActive)
    {
        // An unassigned list is skipped.
        if (objs != null)
        {
            foreach (var item in objs)
            {
                item.SetActive(isActive);
            }
        }
    }
}
