/*
 * Turns a short click on the object's collider into a switch-on event; Set can change the state
 * either way and always raises OnValueChanged.
 */
using UnityEngine;
using UnityEngine.Events;

public class ObjectToggle : MonoBehaviour
{
    public bool isOn = false;
    public UnityEvent<bool> OnValueChanged = new UnityEvent<bool>();

    private float mouseDownTime;
    private bool isMouseDown;

    private void OnMouseDown()
    {
        mouseDownTime = Time.time;
        isMouseDown = true;
    }

    private void OnMouseUp()
    {
        if (isMouseDown)
        {
            // Only presses released within 0.2 s count, such as 3.00 to 3.15 s, and only from off
            // to on; switching off goes through Set.
            if (Time.time - mouseDownTime < 0.2f && !isOn)
            {
                isOn = !isOn;
                OnValueChanged?.Invoke(isOn);
            }

            isMouseDown = false;
        }
    }

    public void Set(bool isOn)
    {
        this.isOn = isOn;
        OnValueChanged?.Invoke(isOn);
    }
}
