/*
 * An orbit camera for showing a model: its state is a pivot point, pitch, yaw and distance, and
 * Apply places the camera from them each frame. Update first advances any focus animation, then,
 * unless lockMove is set, reads left drag for rotation, right drag for panning and the wheel for
 * zoom, then calls Apply. Set, ResetCamera and FocusObj are the entry points from outside; Set and
 * ResetCamera return to the default angles captured in Awake. The object switches itself off in
 * Awake and is reached through the static instance.
 */
using UnityEngine;

/// <summary>
/// 三维展示相机（人体结构/器材展示用）
/// 围绕一个中心点旋转：鼠标左键拖动旋转，右键拖动平移中心点，滚轮缩放（距离在限制范围内），俯仰角有上下限
/// </summary>
public class Show3DCamera : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the last Show3DCamera to wake is the one reached here.
    /// </summary>
    public static Show3DCamera instance;

    /// <summary>
    /// While true, drag and zoom are ignored and any drag in progress is dropped; a focus animation
    /// still runs.
    /// </summary>
    public bool lockMove = false; //锁定鼠标操作（拖拽物体、画笔时锁定）

    public Transform target; //围绕的物体
    public float rotateSpeed = 10f; //旋转速度
    public float moveSpeed = 0.1f; //平移速度
    public float zoomSpeed = 2f; //滚轮缩放速度
    /// <summary>
    /// Besides placing the camera, distance scales pan and zoom steps, so both feel alike at any
    /// zoom.
    /// </summary>
    public float distance = 2f; //当前距离
    public float distanceMin = 0.2f; //最近距离
    public float distanceMax = 20f; //最远距离
    public float pitchMin = -30f; //俯仰角下限
    public float pitchMax = 80f; //俯仰角上限
    public float defaultDistance = 2f; //重置时的距离

    private RectTransform rawImg; //相机画面显示的区域（RawImage）
    private bool limitInRect = false; //是否只在rawImg区域内响应鼠标

    /// <summary>
    /// The camera always sits at pivot minus its forward direction times distance, looking at the
    /// pivot.
    /// </summary>
    private Vector3 pivot; //旋转中心
    private float pitch = 0f; //当前的x轴旋转角度
    private float yaw = 0f; //当前的y轴旋转角度
    private float defaultPitch = 0f;
    private float defaultYaw = 0f;

    private Vector3 lastMousePosition; // 记录鼠标上一帧的位置
    /// <summary>
    /// Only one button drives a drag at a time; the other is ignored until release.
    /// </summary>
    private int dragButton = -1; // 正在拖动的鼠标键 0左键旋转 1右键平移

    // 聚焦动画
    private bool isFocusing = false;
    /// <summary>
    /// A focusTime of 0 or less finishes the move in a single step.
    /// </summary>
    private float focusTime = 0f;
    private float focusTimer = 0f;
    private Vector3 focusFromPivot, focusToPivot;
    private float focusFromDistance, focusToDistance;

    void Awake()
    {
        instance = this; //注册单例
        // Keeps the camera's object across scene loads.
        DontDestroyOnLoad(this);
        // The starting pitch and yaw become the defaults that Set and ResetCamera return to.
        SyncRotation();
        defaultPitch = pitch;
        defaultYaw = yaw;
        // Placing the pivot distance ahead means the first Apply leaves the camera where it
        // already stands.
        pivot = transform.position + transform.forward * distance;
        // Awake has already run, so turning the object on later only starts Update.
        gameObject.SetActive(false); //需要时由界面打开
    }

    void Update()
    {
        if (isFocusing)
        {
            focusTimer += Time.deltaTime;
            // Example: focusTime 0.5 and 0.25 s elapsed give t 0.5, halfway in both pivot and
            // distance.
            float t = focusTime > 0 ? Mathf.Clamp01(focusTimer / focusTime) : 1f;
            pivot = Vector3.Lerp(focusFromPivot, focusToPivot, t);
            distance = Mathf.Lerp(focusFromDistance, focusToDistance, t);
            if (t >= 1f)
            {
                isFocusing = false;
            }
        }

        if (lockMove)
        {
            // Dropping the drag means that when the lock lifts, no stale lastMousePosition
            // produces a jump.
            dragButton = -1;
        }
        else
        {
            // 左键旋转，右键平移
            for (int button = 0; button < 2; button++)
            {
                // A press outside the area starts no drag, but a drag already started keeps going
                // when the pointer leaves the area.
                if (dragButton == -1 && Input.GetMouseButtonDown(button) && IsMouseInArea())
                {
                    dragButton = button;
                    lastMousePosition = Input.mousePosition;
                    isFocusing = false;
                }
            }

            if (dragButton != -1)
            {
                if (!Input.GetMouseButton(dragButton))
                {
                    dragButton = -1;
                }
                else
                {
                    // Mouse movement in screen pixels since the previous frame of this drag.
                    Vector3 deltaMouse = Input.mousePosition - lastMousePosition;
                    lastMousePosition = Input.mousePosition;
                    if (dragButton == 0)
                    {
                        // Example: rotateSpeed 10 gives 1 degree per pixel, so 30 px to the right
                        // adds 30 to yaw; dragging up lowers pitch.
                        yaw += deltaMouse.x * rotateSpeed * 0.1f;
                        pitch -= deltaMouse.y * rotateSpeed * 0.1f;
                    }
                    else
                    {
                        // The pivot moves against the drag, scaled by distance: moveSpeed 0.1 at
                        // distance 2 gives 0.02 units per pixel.
                        pivot -= (transform.right * deltaMouse.x + transform.up * deltaMouse.y) *
                                 (moveSpeed * 0.1f * distance);
                    }
                }
            }

            // 滚轮缩放
            float scroll = Input.GetAxis("Mouse ScrollWheel");
            // If the input axis reports nothing, the raw wheel delta is used, scaled by 0.1.
            if (scroll == 0) scroll = Input.mouseScrollDelta.y * 0.1f;
            if (scroll != 0 && IsMouseInArea())
            {
                isFocusing = false;
                // Zoom is proportional: scroll 0.1 with zoomSpeed 2 cuts distance by 20% per step;
                // Apply then clamps it to the limits. Scrolling also cancels a focus move.
                distance -= scroll * zoomSpeed * distance;
            }
        }

        Apply();
    }

    /// <summary>
    /// 按当前的中心点、角度和距离摆放相机
    /// </summary>
    private void Apply()
    {
        // Pitch is clamped on every Apply; yaw is never limited.
        pitch = Mathf.Clamp(pitch, pitchMin, pitchMax);
        // Distance is not clamped during a focus move; FocusObj already clamped the target
        // distance.
        if (!isFocusing)
        {
            distance = Mathf.Clamp(distance, distanceMin, distanceMax);
        }

        Quaternion rotation = Quaternion.Euler(pitch, yaw, 0f);
        transform.rotation = rotation;
        // Example: pitch 0, yaw 0, pivot at the origin, distance 2 put the camera at (0,0,-2)
        // facing +z.
        transform.position = pivot - rotation * Vector3.forward * distance;
    }

    /// <summary>
    /// 鼠标是否在相机画面区域内（没有指定区域时整个屏幕都有效）
    /// </summary>
    private bool IsMouseInArea()
    {
        // Without a display area, the whole screen counts.
        if (!limitInRect || rawImg == null)
        {
            return true;
        }

        Rect rect = rawImg.rect;
        Vector3 scale = rawImg.lossyScale;
        Vector3 pos = rawImg.position;
        Vector3 mouse = Input.mousePosition;
        // Builds the area's bounds from its position, local rect and lossy scale and compares them
        // with the mouse pixel position; e.g. position x 500, rect x -100, width 200, scale 1 give
        // x from 400 to 600.
        float xMin = pos.x + rect.x * scale.x;
        float yMin = pos.y + rect.y * scale.y;
        return mouse.x >= xMin && mouse.x <= xMin + rect.width * scale.x &&
               mouse.y >= yMin && mouse.y <= yMin + rect.height * scale.y;
    }

    /// <summary>
    /// 相机聚焦到某个位置
    /// </summary>
    /// <param name="pos">物体位置</param>
    /// <param name="dis">聚焦后的距离</param>
    /// <param name="time">移动时间</param>
    public void FocusObj(Vector3 pos, float dis, float time)
    {
        focusFromPivot = pivot;
        focusToPivot = pos;
        focusFromDistance = distance;
        // The target distance is clamped to the limits; a time of 0 or less jumps straight there
        // below.
        focusToDistance = Mathf.Clamp(dis, distanceMin, distanceMax);
        focusTime = time;
        focusTimer = 0f;
        isFocusing = true;
        if (time <= 0)
        {
            pivot = focusToPivot;
            distance = focusToDistance;
            isFocusing = false;
            Apply();
        }
    }

    /// <summary>
    /// 重置相机：对准根物体，恢复初始角度和距离
    /// </summary>
    public void ResetCamera(Transform root)
    {
        target = root;
        isFocusing = false;
        dragButton = -1;
        // Clears the area limit, so the whole screen responds again; speeds and limits from the
        // last Set stay.
        limitInRect = false;
        rawImg = null;
        // A null root puts the pivot at the world origin.
        pivot = root != null ? root.position : Vector3.zero;
        pitch = defaultPitch;
        yaw = defaultYaw;
        distance = defaultDistance;
        Apply();
    }

    /// <summary>
    /// 设置展示的物体及相机参数
    /// </summary>
    /// <param name="target">围绕的物体</param>
    /// <param name="rotateSpeed">旋转速度</param>
    /// <param name="moveSpeed">平移速度</param>
    /// <param name="distance">初始距离</param>
    /// <param name="pitchMin">俯仰角下限</param>
    /// <param name="pitchMax">俯仰角上限</param>
    /// <param name="distanceMin">最近距离</param>
    /// <param name="distanceMax">最远距离</param>
    /// <param name="rawImg">相机画面显示的区域</param>
    /// <param name="limitInRect">是否只在显示区域内响应鼠标</param>
    public void Set(Transform target, float rotateSpeed, float moveSpeed, float distance, float pitchMin,
        float pitchMax, float distanceMin, float distanceMax, RectTransform rawImg, bool limitInRect)
    {
        this.target = target;
        this.rotateSpeed = rotateSpeed;
        this.moveSpeed = moveSpeed;
        this.pitchMin = pitchMin;
        this.pitchMax = pitchMax;
        this.distanceMin = distanceMin;
        this.distanceMax = distanceMax;
        // Distance is not checked here; Apply clamps it to the new limits.
        this.distance = distance;
        this.rawImg = rawImg;
        this.limitInRect = limitInRect;
        isFocusing = false;
        dragButton = -1;
        pivot = target != null ? target.position : Vector3.zero;
        // Angles return to the defaults from Awake, not to the user's last view.
        pitch = defaultPitch;
        yaw = defaultYaw;
        Apply();
    }

    // 同步当前相机的欧拉角
    private void SyncRotation()
    {
        Vector3 currentEulerAngles = transform.eulerAngles;
        pitch = currentEulerAngles.x;
        yaw = currentEulerAngles.y;
        // Example: an euler x of 350 becomes pitch -10, so the clamp to pitchMin..pitchMax works
        // on a signed angle; yaw is folded the same way.
        if (pitch > 180f) pitch -= 360f;
        if (yaw > 180f) yaw -= 360f;
    }
}
