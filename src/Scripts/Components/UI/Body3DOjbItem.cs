/*
 * Makes one part of a 3D body model selectable. For leaf parts with toggle settings, Init attaches
 * an ObjectToggle, plus an ObjectColorToggle when colours are set, and reacts to toggle changes by
 * Body3DController's status. In Active status, switching on hides the part and hands it to the
 * controller; in other statuses it recolours the part, attaches ObjDrag and follows drag-mode
 * changes. Every change is broadcast as OnBody3DSelected.
 */
using QFramework;
using UnityEngine;
using XMLTool;

public class Body3DOjbItem : MonoBehaviour
{
    public Body3D.Body body;
    public ObjectToggle objToggle;

    private ObjDrag objDrag;
    private float lastClickTime;
    const float doubleClickTimeThreshold = 0.3f;

    void Awake()
    {
    }

    public void Init(Body3D.Body body)
    {
        this.body = body;
        // Parts with sub-parts get no toggle, so they can never be selected or dragged.
        if (body.subBody == null || body.subBody.Count == 0)
        {
            //叶子节点才可以操作
            if (body.toggle != null)
            {
                objToggle = gameObject.GetOrAddComponent<ObjectToggle>();
                ObjectColorToggle colorToggle = null;
                if (body.toggle.color != null)
                {
                    colorToggle = gameObject.GetOrAddComponent<ObjectColorToggle>();
                    if (!string.IsNullOrEmpty(body.toggle.color.isOn))
                    {
                        colorToggle.isOnColor = Utility.ToColor(body.toggle.color.isOn);
                    }

                    if (!string.IsNullOrEmpty(body.toggle.color.isOff))
                    {
                        colorToggle.isOffColor = Utility.ToColor(body.toggle.color.isOff);
                    }
                }

                // The status is checked at each change, not at Init, so the same part behaves
                // differently as the mode switches.
                objToggle.OnValueChanged.AddListener((isOn) =>
                {
                    if (MonoSingleton<Body3DController>.Instance.CheckStatus(Body3DController.Status.Active))
                    {
                        if (isOn)
                        {
                            gameObject.SetActive(false);
                            MonoSingleton<Body3DController>.Instance.AddActiveObj(gameObject);
                        }
                    }
                    else
                    {
                        //添加颜色显示
                        colorToggle?.SetColor(isOn);
                        //添加拖动、但只有colorToggle存在的情况下
                        objDrag = gameObject.GetOrAddComponent<ObjDrag>();
                        // This handler runs on every toggle change, so clearing the old listeners
                        // first keeps one AddMoveObj call per drag end instead of one per past
                        // change.
                        objDrag.OnDragEnd.RemoveAllListeners();
                        objDrag.OnDragEnd.AddListener((obj) =>
                        {
                            MonoSingleton<Body3DController>.Instance.AddMoveObj(this.gameObject);
                        });
                        RefreshDrag();
                        if (isOn)
                        {
                            // While selected, the part listens for drag-mode changes so its drag
                            // permission follows the mode; deselecting stops that.
                            TypeEventSystem.Global.Register<OnBody3DDragChanged>(OnBody3DDragHandler);
                        }
                        else
                        {
                            TypeEventSystem.Global.UnRegister<OnBody3DDragChanged>(OnBody3DDragHandler);
                        }
                    }


                    TypeEventSystem.Global.Send(new OnBody3DSelected
                    {
                        isOn = isOn, obj = this.gameObject
                    });
                });
            }
        }
    }

    /// <summary>
    /// Clicks less than 0.3 s apart count as a double click; because lastClickTime moves on every
    /// click, presses at 10.00, 10.25 and 10.45 s give two double clicks.
    /// </summary>
    private void OnMouseDown()
    {
        // 获取当前时间
        float currentTime = Time.time;

        // 检查两次点击之间的时间间隔是否小于阈值
        if (currentTime - lastClickTime < doubleClickTimeThreshold)
        {
            // 触发双击事件
            OnDoubleClick();
        }

        // 更新上一次点击时间
        lastClickTime = currentTime;
    }

    public void OnDoubleClick()
    {
        // In Drag status, a double click sends a dragged part back to its start position instead
        // of focusing the camera.
        if (MonoSingleton<Body3DController>.Instance.CheckStatus(Body3DController.Status.Drag))
        {
            var dragItem = base.gameObject.GetComponent<ObjDrag>();
            if (dragItem != null)
            {
                dragItem.OnDoubleClick();
            }

            return;
        }

        if (MonoSingleton<Body3DController>.Instance.CheckStatus(Body3DController.Status.Active))
        {
            //激活机能时的摄像机移动是在方法OnValueChanged里面
            return;
        }

        // An empty or non-numeric FocusDistance falls back to distance 1.
        if (float.TryParse(body.FocusDistance, out float dis))
        {
            Show3DCamera.instance.FocusObj(base.gameObject.transform.position, dis, 0.5f);
        }
        else
        {
            Show3DCamera.instance.FocusObj(base.gameObject.transform.position, 1, 0.5f);
        }
    }

    private void OnBody3DDragHandler(OnBody3DDragChanged drag)
    {
        RefreshDrag();
    }

    private void OnDestroy()
    {
        // Removing the handler here stops the global event system from calling a destroyed
        // component.
        TypeEventSystem.Global.UnRegister<OnBody3DDragChanged>(OnBody3DDragHandler);
    }

    public void RefreshDrag()
    {
        if (objToggle != null && objDrag != null)
        {
            // Dragging is allowed only for a selected part while the controller is in Drag status;
            // a part that is selected while the status is Active keeps isOn false.
            objDrag.isOn = objToggle.isOn && MonoSingleton<Body3DController>.Instance
                .CheckStatus(Body3DController.Status.Drag);
        }
    }
}
