/*
 * Pauses this object's DOTweenAnimation while the pointer hovers over it and resumes playback when
 * the pointer leaves.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class PointAnimItem : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    DOTweenAnimation anim;

    void Awake()
    {
        anim = GetComponent<DOTweenAnimation>();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        anim?.DOPause();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        anim?.DOPlay();
    }
}
