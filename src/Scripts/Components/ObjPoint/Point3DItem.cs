/*
 * Places a clickable 3D marker from Point3DQuestion data, either at an absolute pose or pinned to
 * a named device, and spins it while hovered. Init must run first; it also subscribes to two
 * global events, either of which destroys the marker, and OnDestroy removes those subscriptions. A
 * click sends the data's string event and then broadcasts the destroy event, which removes every
 * live marker.
 */
using QFramework;
using UnityEngine;
using XMLTool;

public class Point3DItem : MonoBehaviour
{
    private Point3DQuestion.Data data;
    [SerializeField] private float rotSpeed = 180;

    public void Init(Point3DQuestion.Data data)
    {
        this.data = data;
        if (!string.IsNullOrEmpty(data.name))
        {
            this.name = data.name;
        }

        if (string.IsNullOrEmpty(data.deviceName))
        {
            this.gameObject.transform.position = data.pos;
            this.gameObject.transform.eulerAngles = data.rotate;
            this.gameObject.transform.localScale = data.scale;
        }
        else
        {
            var deviceObj = MonoSingleton<DeviceController>.Instance.GetDeviceObj(data.deviceName);
            // Parented to the device with a zero local pose, the marker follows the device and
            // ignores pos, rotate and scale from the data.
            this.gameObject.transform.parent = deviceObj.transform;
            this.gameObject.transform.localPosition = Vector3.zero;
            this.gameObject.transform.localEulerAngles = Vector3.zero;
            this.gameObject.transform.localScale = Vector3.one;
        }

        this.rotSpeed = data.rotateSpeed;
        this.gameObject.GetComponent<UnityEngine.SpriteRenderer>().sortingOrder = data.order;
        TypeEventSystem.Global.Register<OnPoint3DQuestionDestroy>(OnObjDestroy);
        TypeEventSystem.Global.Register<OperationController.StepStatusOnChange>(OnStepChanged);
    }

    private void OnStepChanged(OperationController.StepStatusOnChange change)
    {
        OnObjDestroy(default);
    }

    private void OnObjDestroy(OnPoint3DQuestionDestroy destroy)
    {
        if (this.gameObject != null)
        {
            Destroy(this.gameObject);
        }
    }

    private void OnDestroy()
    {
        TypeEventSystem.Global.UnRegister<OperationController.StepStatusOnChange>(OnStepChanged);
        TypeEventSystem.Global.UnRegister<OnPoint3DQuestionDestroy>(OnObjDestroy);
    }

    void OnMouseUpAsButton()
    {
        if (!string.IsNullOrEmpty(data.clickEvent))
        {
            StringEventSystem.Global.Send(data.clickEvent);
        }

        // The broadcast reaches all registered markers, this one included.
        TypeEventSystem.Global.Send<OnPoint3DQuestionDestroy>();
    }

    void OnMouseOver()
    {
        // rotSpeed is in degrees per second about local z, so a value of 180 gives half a turn
        // each second.
        transform.Rotate(Vector3.forward * Time.deltaTime * rotSpeed);
    }
}
