/*
 * Serves as a shared drawing rig. Awake publishes the instance, keeps it across scene loads and
 * deactivates its GameObject. LineRendererFactory clones the lineRenderer template under it, and
 * Remove and Clear destroy clones newest first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering.Universal;

public class DrawController : MonoBehaviour
{
    public static DrawController instance;
    [HideInInspector] public Camera self;
    public LineRenderer lineRenderer;
    private Stack<LineRenderer> lines = new Stack<LineRenderer>();

    private void Awake()
    {
        instance = this;
        self = GetComponent<Camera>();
        DontDestroyOnLoad(this);
        gameObject.SetActive(false);
        if (lineRenderer.material == null)
        {
            // A template with no material gets a Sprites/Default one, which every clone then
            // inherits.
            lineRenderer.material = new Material(Shader.Find("Sprites/Default"));
        }
    }

    public LineRenderer LineRendererFactory()
    {
        var line = Instantiate(lineRenderer, transform);
        lines.Push(line);
        return line;
    }

    public void Remove()
    {
        if (lines.Count > 0)
        {
            var line = lines.Pop();
            line.positionCount = 0;
            Destroy(line.gameObject);
        }
    }

    public void Clear()
    {
        while (lines.Count > 0)
        {
            Remove();
        }
    }

    /// <summary>
    /// 设置摄像头堆叠
    /// </summary>
    /// <param name="subCamera"></param>
    /// <param name="baseCamera"></param>
    public static void SetupCameraStack(Camera subCamera, Camera baseCamera)
    {
        var baseCameraData= baseCamera.GetUniversalAdditionalCameraData();
        // The Contains check keeps repeated calls from adding the same camera to the base camera's
        // stack twice.
        if (!baseCameraData.cameraStack.Contains(subCamera))
        {
            baseCameraData.cameraStack.Add(subCamera);
        }
    }
}
