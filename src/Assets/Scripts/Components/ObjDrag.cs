/*
 * Lets the mouse drag an object across a camera-facing plane while isOn is set, and holds
 * Show3DCamera's lockMove on during the drag. Releasing the mouse fires OnDragEnd, and a double
 * click tweens the object back to the position it had at Start.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 松开之后回到原位
/// </summary>
public class ObjDrag : MonoBehaviour
{
    private Vector3 offset;
    public bool isOn;
    private Vector3 startPosition;
    public UnityEvent<GameObject> OnDragEnd = new UnityEvent<GameObject>();

    void Start()
    {
        startPosition = gameObject.transform.position;
    }

    void OnMouseUp()
    {
        if (isOn)
        {
            Show3DCamera.instance.lockMove = false;
            OnDragEnd?.Invoke(gameObject);
        }
    }

    private void OnMouseDown()
    {
        if (isOn)
        {
            Vector3 mouseWorldPos = GetMouseWorldPositionOnPlane();
            // Storing the gap between the object and the cursor point keeps the object from
            // jumping its centre under the cursor on the first drag frame.
            offset = transform.position - mouseWorldPos;
            Show3DCamera.instance.lockMove = true;
        }
    }

    private void OnMouseDrag()
    {
        if (isOn)
        {
            Vector3 mouseWorldPos = GetMouseWorldPositionOnPlane();
            transform.position = mouseWorldPos + offset;
        }
    }

    Vector3 GetMouseWorldPositionOnPlane()
    {
        Vector3 screenPosition = Input.mousePosition;
        screenPosition.z = Camera.main.WorldToScreenPoint(transform.position).z;
        Camera.main.ScreenToWorldPoint(screenPosition);

        Vector3 planeNormal = Camera.main.transform.forward;
        // The plane faces the camera and passes through the object, so dragging moves it across
        // the screen without changing its depth.
        Plane plane = new Plane(planeNormal, transform.position);

        Ray ray = Camera.main.ScreenPointToRay(screenPosition);
        float distance;

        if (plane.Raycast(ray, out distance))
        {
            return ray.GetPoint(distance);
        }

        // If the ray misses the plane, the object stays where it is.
        return transform.position;
    }

    public void OnDoubleClick()
    {
        transform.DOMove(startPosition, 0.1f);
    }
}
