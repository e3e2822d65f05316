/*
 * Manages the clickable parts of a 3D body model and their selection. Refresh clears the object
 * map and walks the current body tree from Global, attaching a Body3DOjbItem to each leaf's scene
 * object. Selection events add objects to isOnList and open an info panel, and deselection removes
 * them. When group selection is off, a new selection or a click on empty space first switches the
 * existing toggles off. A flags status plus two stacks track active and moved objects for callers.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using HighlightPlus;
using QFramework;
using QFramework.Example;
using UnityEngine;
using UnityEngine.EventSystems;
using XMLTool;

public class Body3DController : MonoSingleton<Body3DController>
{
    /// <summary>
    /// The values are single bits, so SetStatus can combine them in one field.
    /// </summary>
    public enum Status
    {
        Normal = 0x01,
        Active = 0x02,
        Drag = 0x04,
    }

    private bool selectIsGroup = false;

    public bool allowDrag = false;

    Vector2 mouseDownPosition;

    /// <summary>
    /// Filled by Parser with one entry per leaf body, keyed by its scene object.
    /// </summary>
    Dictionary<GameObject, Body3DOjbItem> objs = new Dictionary<GameObject, Body3DOjbItem>();

    /// <summary>
    /// Objects whose toggle is currently on. Active(bool) leaves these unchanged.
    /// </summary>
    public List<GameObject> isOnList = new List<GameObject>();

    public Status status = Status.Normal;

    Stack<GameObject> activeObjs = new Stack<GameObject>();
    public Stack<GameObject> moveObjs = new Stack<GameObject>();

    private Body3DController()
    {
       
    }
    public override void OnSingletonInit()
    {
        base.OnSingletonInit();
        TypeEventSystem.Global.Register<OnBody3DStart>((arg) =>
        {
            Refresh();
        }).UnRegisterWhenGameObjectDestroyed(gameObject);

        TypeEventSystem.Global.Register<OnModuleQuit>(OnClear);

        TypeEventSystem.Global.Register<OnBody3DGroupTypeChanged>(OnToggleSelectType);

        TypeEventSystem.Global.Register<OnBody3DSelected>(OnBody3DSelectedHandler);
    }

    private void OnBody3DSelectedHandler(OnBody3DSelected selected)
    {
        if (selected.isOn)
        {
            if (!isOnList.Contains(selected.obj))
            {
                if (!selectIsGroup)
                {
                    // In single-select mode, the toggles of earlier selections are switched off
                    // before the new object is added.
                    ClearObjectToggle();
                }
                isOnList.Add(selected.obj);
                var uIBody3DInfoData = new UIBody3DInfoData();
                uIBody3DInfoData.body = selected.obj.GetComponent<Body3DOjbItem>().body;

                UIKit.OpenPanelAsync<UIBody3DInfo>(UILevel.PopUI, uIBody3DInfoData).ToAction()
                .Start(this);
            }
        }
        else
        {
            if (isOnList.Contains(selected.obj))
            {
                isOnList.Remove(selected.obj);
                selected.obj.GetComponent<ObjectToggle>().Set(false);
            }
            // The info panel is hidden once no selected objects remain.
            if (isOnList.Count <= 0)
            {
                UIKit.HidePanel<UIBody3DInfo>();
            }
        }
    }

    public void SetStatus(Status status, bool isAdd)
    {
        if (isAdd)
        {
            // For example, Normal (0x01) plus Drag (0x04) gives 0x05, and removing Normal again
            // leaves 0x04.
            this.status = this.status | status;
        }
        else
        {
            this.status = this.status & ~status;
        }
    }
    public bool CheckStatus(Status status)
    {
        // True only if every bit of the argument is set, so CheckStatus(Normal | Drag) needs both
        // flags.
        return (this.status & status ) == status;
    }
    public void AddActiveObj(GameObject obj)
    {
        activeObjs.Push(obj);
    }
    public GameObject PopActiveObj()
    {
        if (activeObjs.Count > 0)
        {
            return activeObjs.Pop();
        }
        return null;
    }
    public void AddMoveObj(GameObject obj)
    {
        // An object appears at most once on the move stack.
        if (!moveObjs.Contains(obj))
        {
            moveObjs.Push(obj);
        }
    }
    public GameObject PopMoveObj()
    {
        if (moveObjs.Count > 0)
        {
            return moveObjs.Pop();
        }
        return null;        
    }
    /// <summary>
    /// 激活或激活取消所有视图
    /// </summary>
    /// <param name="isActive"></param>
    public void Active(bool isActive)
    {
        foreach (var item in objs)
        {
            // Selected objects are skipped, so they keep their visibility while the rest are shown
            // or hidden.
            if (!isOnList.Contains(item.Key))
            {
                item.Key.SetActive(isActive);
            }
        }
    }
    /// <summary>
    /// 激活或取消激活某个模型
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="isActive"></param>
    /// <param name="isOther"></param>
    public void Active(GameObject obj,bool isActive,bool isOther)
    {
        // When isOther is true, every registered object except obj is changed and obj itself is
        // left as is. When it is false, only obj is changed.
        if (isOther)
        {
            foreach (var item in objs)
            {
                if (item.Key!= obj)
                {
                    item.Key.SetActive(isActive);
                }
            }
        }
        else
        {
            obj.SetActive(isActive);
        }
    }
    /// <summary>
    /// 透明化模型
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="isTransparent"></param>
    /// <param name="isOther"></param>
    public void Transparent(GameObject obj,bool isTransparent, bool isOther)
    {
        if (isOther)
        {
            foreach (var item in objs)
            {
                if (item.Key != obj)
                {
                    // Reading .material gives this renderer its own material instance, so the
                    // change does not affect other objects that share the material.
                    item.Key.GetComponent<MeshRenderer>().material.SetSurfaceType(isTransparent);
                }
            }
        }
        else
        {
            obj.GetComponent<MeshRenderer>().material.SetSurfaceType(isTransparent);
        }
    }

    private void OnToggleSelectType(OnBody3DGroupTypeChanged type)
    {
        selectIsGroup = type.isGroup;
    }
    private void OnClear(OnModuleQuit quit)
    {
        Clear();
    }
    /// <summary>
    /// 重新加载模型
    /// </summary>
    public void Refresh()
    {
        Clear();
        Parser(Singleton<Global>.Instance.cur3DPart);
    }

    public void Parser(Body3D.Body body)
    {
        // Group nodes only recurse into their children. Only leaves without sub-bodies are tied to
        // scene objects.
        if (body.subBody != null && body.subBody.Count > 0)
        {
            foreach (var item in body.subBody)
            {
                Parser(item.Value);
            }
        }
        else
        {
            var go = Utility.FindObj(body.Path);
            var obj = go.GetOrAddComponent<Body3DOjbItem>();
            obj.Init(body);
            // Dictionary.Add throws if two leaves resolve to the same GameObject.
            objs.Add(go, obj);
        }
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            mouseDownPosition = Input.mousePosition;
        }

        if (Input.GetMouseButtonUp(0))
        {
            Vector2 mouseCurPosition = Input.mousePosition;
            // A release less than one pixel from the press point counts as a click, and anything
            // larger is treated as a drag and ignored.
            if (Vector2.Distance(mouseDownPosition, mouseCurPosition)<1)
            {
                if (!EventSystem.current.IsPointerOverGameObject())
                {
                    if (Camera.main != null)
                    {
                        // A click that hits no collider and is not over UI clears the selection,
                        // unless group selection is on.
                        if (!Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out RaycastHit hit))
                        {
                            if (!selectIsGroup)
                            {
                                ClearObjectToggle();
                            }
                        }
                    }
                }
            }
        }
    }

    public void ClearObjectToggle()
    {
        // Walking backwards keeps the remaining indices valid if a Set(false) call leads to its
        // entry being removed from isOnList.
        for (int i = isOnList.Count-1; i >= 0;i--)
        {
            isOnList[i].GetComponent<ObjectToggle>().Set(false);
        }
    }
    public void Clear()
    {
        // Only the object map is emptied. isOnList, the status and both stacks are left unchanged.
        objs.Clear();
    }

}
