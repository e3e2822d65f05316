/*
 * Flies a camera in its own local frame with the movement axes and turns it while the right mouse
 * button is held, keeping yaw and pitch in two fields. Rotation set from outside must go through
 * LookAtPos, Rotate or SyncRotation, or the next drag starts from stale angles. isMov and isRot
 * gate the two parts.
 */
using QFramework;
using UnityEngine;

public class FreeCameraController : MonoBehaviour
{
    public static FreeCameraController instance;

    public bool enableCollision = false; //摄像头是否开启碰撞
    public float moveSpeed = 5f; // 摄像机的移动速度
    public float rotateSpeed = 0.05f; //摄像头的旋转速度
    public float xRotationLimit = 80f; // 上下旋转角度的限制

    public bool isMov = true;
    public bool isRot = true;

    private Vector3 lastMousePosition; // 记录鼠标上一帧的位置
    private bool isDragging = false; // 标记是否正在拖动
    private float xRotation = 0f; // 当前的x轴旋转角度
    private float yRotation = 0f; // 当前的y轴旋转角度
    private CharacterController ctrlor;

    void Awake()
    {
        instance = this; //注册单例
        DontDestroyOnLoad(this);
        ctrlor = GetComponent<CharacterController>();
        // RegisterWithInitValue applies the current setting at once and then every later change.
        Global.appSetting.MouseMoveSpeed.RegisterWithInitValue((v) => { rotateSpeed = v; });
    }

    //这个控制器来控制鼠标的旋转，获得位移
    //鼠标右键旋转，WASD控制位移
    private Vector3 GetInputTranslationDirection()
    {
        // Q adds up and E adds down, so holding both gives a zero vector.
        Vector3 direction = new Vector3();
        if (Input.GetKey(KeyCode.Q))
        {
            direction += Vector3.up;
        }

        if (Input.GetKey(KeyCode.E))
        {
            direction += Vector3.down;
        }

        return direction;
    }

    void Update()
    {
        if (isMov)
        {
            // 获取前后左右移动的输入  
            float h = Input.GetAxis("Horizontal") * moveSpeed * Time.deltaTime;
            // At moveSpeed 5, a fully pressed axis moves 5 units per second whatever the frame
            // rate, about 0.083 units per frame at 60 fps.
            float v = Input.GetAxis("Vertical") * moveSpeed * Time.deltaTime;

            // 计算移动向量，摄像机相对于其局部坐标系进行移动  
            Vector3 moveDirection = transform.right * h + transform.forward * v;

            // 更新摄像机的位置  
            transform.position += moveDirection;
        }

        // 当鼠标右键按下时，开始拖动
        if (isRot)
        {
            if (Input.GetMouseButtonDown(1))
            {
                lastMousePosition = Input.mousePosition;
                isDragging = true;

                // 在开始拖动时同步欧拉角，确保初始同步
                SyncRotation();
            }

            // 当鼠标右键释放时，停止拖动
            if (Input.GetMouseButtonUp(1))
            {
                isDragging = false;
            }

            // 如果正在拖动，计算鼠标的增量并旋转摄像机
            if (isDragging)
            {
                // The delta is measured against the previous frame, so rotation depends on how far
                // the mouse travels, not on how long the button is held.
                Vector3 deltaMouse = Input.mousePosition - lastMousePosition;
                lastMousePosition = Input.mousePosition;

                // 计算摄像机的旋转角度
                xRotation -= deltaMouse.y * rotateSpeed;
                // With rotateSpeed 0.05, moving the mouse 100 pixels right adds 5 degrees of yaw;
                // moving it up lowers xRotation, which tilts the view upward.
                yRotation += deltaMouse.x * rotateSpeed;

                // 限制x轴的旋转角度在一定范围内
                xRotation = Mathf.Clamp(xRotation, -xRotationLimit, xRotationLimit);

                // 应用旋转到摄像机上
                transform.rotation = Quaternion.Euler(xRotation, yRotation, 0f);
            }
        }
    }

    /// <summary>
    /// 让摄像机看向某个方向
    /// </summary>
    /// <param name="direction"></param>
    public void LookAtPos(Vector3 direction)
    {
        Quaternion lookRotation = Quaternion.LookRotation(direction);
        transform.rotation = lookRotation;
        //同步一下欧拉角
        SyncRotation();
    }

    public void Rotate(Vector3 eulerAngels)
    {
        transform.eulerAngles = eulerAngels;
        SyncRotation();
    }

    // 确保在开始旋转前，欧拉角和 xRotation, yRotation 变量是同步的
    public void SyncRotation()
    {
        // 获取摄像机当前的欧拉角
        Vector3 currentEulerAngles = transform.eulerAngles;

        // 转换欧拉角到 xRotation 和 yRotation，确保它们的一致性
        xRotation = currentEulerAngles.x;
        // eulerAngles reads back in 0 to 360, so a view tilted 10 degrees up reads 350 and is
        // turned into -10 below; without this, the ±80 clamp would jump it to 80 on the next drag.
        yRotation = currentEulerAngles.y;

        // 确保欧拉角在 -180 到 180 范围之间，以避免出现不连续的跳动
        if (xRotation > 180f) xRotation -= 360f;
        else if (xRotation < -180f) xRotation += 360f;

        if (yRotation > 180f) yRotation -= 360f;
        else if (yRotation < -180f) yRotation += 360f;

        // 应用修正后的角度
        transform.eulerAngles = new Vector3(xRotation, yRotation, 0f);
    }

    /// <summary>
    /// 锁定操作
    /// </summary>
    /// <param name="isMov"> 是否锁定平移</param>
    /// <param name="isRot"> 是否锁定旋转</param>
    public void SetLock(bool isMov, bool isRot)
    {
        // Each flag is copied into the field Update checks, so true keeps that control working and
        // false stops it.
        this.isMov = isMov;
        this.isRot = isRot;
    }
}
