/*
 * Turns left-button mouse input into a list of strokes while switched on: Update starts, extends
 * and ends strokes. Pen and eraser strokes gather mouse positions; line, rectangle and circle
 * strokes keep only a start and a moving end, with a preview image for rectangles and circles.
 * Tool changes, undo and clear end the open stroke first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 截图画笔：在截屏上用鼠标画画（画笔、橡皮擦、直线、矩形、圆）
/// 画面就是一串笔画：每一笔记录类型、颜色、尺寸和鼠标经过的屏幕坐标；撤销去掉最后一笔，清空去掉全部
/// 挂在画笔相机（DrawController）的物体上，UIDraw 打开时启用
/// </summary>
public class ScreenShotPainter : MonoBehaviour
{
    public static ScreenShotPainter instance;

    public enum Status
    {
        Pen,
        Eraser,
        Line,
        Rect,
        Circle,
    }

    /// <summary>
    /// 一笔
    /// </summary>
    public class Stroke
    {
        public Status status;
        public Color color;

        /// <summary>
        /// 笔刷的像素尺寸
        /// </summary>
        public Vector2 size;

        /// <summary>
        /// 画笔/橡皮擦：鼠标经过的点；直线：起点、终点；矩形/圆：拖拽框的两个对角
        /// </summary>
        public List<Vector2> points = new List<Vector2>();
    }

    public List<Stroke> strokes = new List<Stroke>();

    public Status status = Status.Pen;
    public bool isOn = false;

    private Color paintColor = Color.red;
    /// <summary>
    /// Counts of brushes across the screen width and height, not pixels; BeginStroke divides the
    /// screen by them, so a larger count gives a thinner stroke.
    /// </summary>
    private Vector2 paintingSize = new Vector2(PaintingParams.BrushSizeMaxValue, PaintingParams.BrushSizeMaxValue);
    private Vector2 eraserSize = new Vector2(PaintingParams.EraserSizeMaxValue, PaintingParams.EraserSizeMaxValue);

    private RawImage rawImg; //画布
    private RawImage captureBGImg; //截屏背景
    private Image circleImg; //画圆时的预览
    private Image rectImg; //画矩形时的预览

    private Stroke curStroke; //正在画的一笔

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// 初始化画布（每次打开画笔界面时调用，重新截屏，清空之前的笔画）
    /// </summary>
    public void Init(RawImage rawImg, RawImage captureBGImg, Image circleImg, Image rectImg)
    {
        this.rawImg = rawImg;
        this.captureBGImg = captureBGImg;
        this.circleImg = circleImg;
        this.rectImg = rectImg;
        curStroke = null;
        strokes.Clear();
        HidePreview();
    }

    /// <summary>
    /// 开关画笔
    /// </summary>
    public void SwitchOn(bool isOn)
    {
        this.isOn = isOn;
        if (!isOn)
        {
            EndStroke();
        }
    }

    public void SetStatus(Status status)
    {
        // After this, a drag that is still held adds nothing; the next press starts a stroke with
        // the new tool.
        EndStroke();
        this.status = status;
    }

    public void SetPaintColor(Color color)
    {
        paintColor = color;
    }

    /// <summary>
    /// 设置画笔尺寸（屏幕宽/高能放下的笔刷个数，见 PaintingParams）
    /// </summary>
    public void SetPaintingSize(float width, float height)
    {
        paintingSize = new Vector2(width, height);
    }

    /// <summary>
    /// 设置橡皮擦尺寸（屏幕宽/高能放下的笔刷个数，见 PaintingParams）
    /// </summary>
    public void SetEraserSize(float width, float height)
    {
        eraserSize = new Vector2(width, height);
    }

    /// <summary>
    /// 撤销最后一笔
    /// </summary>
    public void Undo()
    {
        // Ending first means undo removes the shape being dragged, or, if that shape had not moved
        // and was dropped, the stroke before it.
        EndStroke();
        if (strokes.Count > 0)
        {
            strokes.RemoveAt(strokes.Count - 1);
        }
    }

    /// <summary>
    /// 清空画面
    /// </summary>
    public void Clear()
    {
        EndStroke();
        strokes.Clear();
    }

    void Update()
    {
        if (!isOn)
        {
            return;
        }

        Vector2 mouse = Input.mousePosition;
        // A held button with no open stroke, for example after a tool change, draws nothing until
        // the next press.
        if (Input.GetMouseButtonDown(0))
        {
            BeginStroke(mouse);
        }
        else if (curStroke != null && Input.GetMouseButton(0))
        {
            DrawTo(mouse);
        }

        // Checked after drawing, so a press and release within one frame still ends the stroke at
        // once.
        if (curStroke != null && !Input.GetMouseButton(0))
        {
            EndStroke();
        }
    }

    private void BeginStroke(Vector2 pos)
    {
        EndStroke();
        // Pixel size is screen size over the count, e.g. 1920 pixels wide with a count of 40 gives
        // 48; a count of zero or less falls back to 1 pixel.
        var size = status == Status.Eraser ? eraserSize : paintingSize;
        curStroke = new Stroke
        {
            status = status,
            color = paintColor,
            size = new Vector2(size.x > 0 ? Screen.width / size.x : 1, size.y > 0 ? Screen.height / size.y : 1),
        };
        curStroke.points.Add(pos);
        // Shapes get a second point equal to the first; it becomes the moving end, and while both
        // stay equal EndStroke treats the shape as not drawn.
        if (status != Status.Pen && status != Status.Eraser)
        {
            curStroke.points.Add(pos);
        }

        strokes.Add(curStroke);
        RefreshPreview();
    }

    private void DrawTo(Vector2 pos)
    {
        var points = curStroke.points;
        if (curStroke.status == Status.Pen || curStroke.status == Status.Eraser)
        {
            if (points[points.Count - 1] != pos)
            {
                points.Add(pos);
            }
        }
        else
        {
            //直线、矩形、圆只改终点
            points[1] = pos;
            RefreshPreview();
        }
    }

    private void EndStroke()
    {
        if (curStroke == null)
        {
            return;
        }

        //直线、矩形、圆没有拖动时不算一笔
        if (curStroke.status != Status.Pen && curStroke.status != Status.Eraser &&
            curStroke.points[0] == curStroke.points[1])
        {
            strokes.Remove(curStroke);
        }

        curStroke = null;
        HidePreview();
    }

    /// <summary>
    /// 拖矩形、圆时显示预览框
    /// </summary>
    private void RefreshPreview()
    {
        // Lines have no preview image, so only rectangle and circle strokes get past this check.
        Image img = curStroke.status == Status.Rect ? rectImg : curStroke.status == Status.Circle ? circleImg : null;
        if (img == null)
        {
            return;
        }

        Vector2 start = curStroke.points[0];
        Vector2 end = curStroke.points[1];
        img.gameObject.SetActive(true);
        img.color = curStroke.color;
        // Centre and size of the drag box, e.g. from (100,100) to (300,200) gives centre (200,150)
        // and size 200 by 100; the absolute values let the drag go in any direction.
        img.rectTransform.position = (start + end) / 2;
        img.rectTransform.sizeDelta = new Vector2(Mathf.Abs(end.x - start.x), Mathf.Abs(end.y - start.y));
    }

    private void HidePreview()
    {
        if (rectImg != null) rectImg.gameObject.SetActive(false);
        if (circleImg != null) circleImg.gameObject.SetActive(false);
    }
}
