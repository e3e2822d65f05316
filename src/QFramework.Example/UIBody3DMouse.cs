/*
 * Shows a draggable pointer over the 3D view that names the part under it and toggles that part
 * when clicked. Each frame it casts a ray from the screen position of Point. The isObjectHit and
 * currentHitObject fields turn those hits into enter and exit calls, which show or hide the name
 * label. While the pointer is dragged, camera movement is locked; the drag listeners are added on
 * open and removed on hide.
 */
using QFramework;
using UnityEngine;
using UnityEngine.UI;
using TMPro;



namespace QFramework.Example
{
    public class UIBody3DMouseData : UIPanelData
    {
    }
    public class UIBody3DMouse : UIPanel
    {
        [SerializeField] public Image Content;
        [SerializeField] public Image Point;
        [SerializeField] public TextMeshProUGUI BodyName;
        [SerializeField] public Button SelectBtn;

        public const string Name = "UIBody3DMouse";
        
        UIDragItem dragItem;
        GameObject currentHitObject;
        /// <summary>
        /// True while the ray hits something; together with currentHitObject it tells a fresh hit
        /// apart from a change of object.
        /// </summary>
        bool isObjectHit = false;
        protected override void OnInit(IUIData uiData = null)
        {
            TypeEventSystem.Global.Register<OnModuleQuit>(OnModuleQuithandler).UnRegisterWhenGameObjectDestroyed(this);
            mData = uiData as UIBody3DMouseData ?? new UIBody3DMouseData();
            dragItem = Content.GetComponent<UIDragItem>();
            // Flips the toggle of the part under the pointer, but only if the hit object carries a
            // Body3DOjbItem.
            SelectBtn.onClick.AddListener(() => {
                if (currentHitObject != null)
                {
                    Body3DOjbItem obj = currentHitObject.GetComponent<Body3DOjbItem>();
                    if (obj != null)
                    {
                        obj.objToggle.Set(!obj.objToggle.isOn);
                    }
                }
            });
        }
        private void OnModuleQuithandler(OnModuleQuit quit)
        {
            Hide();
        }
        private void OnEndDrag()
        {
            Show3DCamera.instance.lockMove = false;
        }

        private void OnBeginDrag()
        {
            // Stops camera movement while dragging, so the drag moves only the pointer.
            Show3DCamera.instance.lockMove = true;
        }

        protected override void OnOpen(IUIData uiData = null)
        {
            // The listeners are added on every open and removed in OnHide, so each open must be
            // paired with a hide to avoid adding them twice.
            dragItem?.OnBeginDragEvent.AddListener(OnBeginDrag);
            dragItem?.OnEndDragEvent.AddListener(OnEndDrag);
        }

        private void Update()
        {
            if (Point != null && Camera.main != null)
            {
                // UI 中心点转换为世界坐标
                Vector2 uiCenter = new Vector2(Point.rectTransform.position.x, Point.rectTransform.position.y);

                // 通过 Raycast 获取击中对象
                if (Physics.Raycast(Camera.main.ScreenPointToRay(uiCenter), out RaycastHit hit))
                {
                    // There are three cases. A first hit after none enters the object. A hit on a
                    // different object exits the old one and enters the new one. No hit after a
                    // hit exits the object and clears the state. Hitting the same object again
                    // does nothing.
                    GameObject hitObject = hit.collider.gameObject;

                    if (!isObjectHit)
                    {
                        // 射线刚进入对象
                        currentHitObject = hitObject;
                        isObjectHit = true;
                        Debug.Log("射线进入物体: " + hitObject.name);
                        OnEnterBody(currentHitObject);
                    }
                    else if (currentHitObject != hitObject)
                    {
                        // 射线从一个对象切换到另一个对象
                        Debug.Log("射线移除物体: " + currentHitObject.name);
                        OnExitBody(currentHitObject);

                        currentHitObject = hitObject;
                        OnEnterBody(currentHitObject);
                        Debug.Log("射线进入物体: " + hitObject.name);
                    }
                }
                else if (isObjectHit)
                {
                    // 射线刚离开对象
                    OnExitBody(currentHitObject);
                    Debug.Log("射线移除物体: " + currentHitObject.name);
                    currentHitObject = null;
                    isObjectHit = false;
                }
            }
        }
        private void OnEnterBody(GameObject obj)
        {
            if (obj != null)
            {
                // Reads currentHitObject, which each caller sets to obj just before the call; an
                // object without a Body3DOjbItem leaves the label unchanged.
                Body3DOjbItem o = currentHitObject.GetComponent<Body3DOjbItem>();
                if (o != null)
                {
                    BodyName.text = o.body.Name;
                    BodyName.gameObject.SetActive(true);
                }
            }
        }
        private void OnExitBody(GameObject obj)
        {
            // Hides the label whichever object was left.
            BodyName.gameObject.SetActive(false);
        }
        protected override void OnShow()
        {
        }

        protected override void OnHide()
        {
            dragItem?.OnBeginDragEvent.RemoveListener(OnBeginDrag);
            dragItem?.OnEndDragEvent.RemoveListener(OnEndDrag);
        }

        protected override void OnClose()
        {
        }
        protected override void ClearUIComponents()
        {
            Content = null;
            Point = null;
            BodyName = null;
            SelectBtn = null;
            mData = null;
        }
        
        #region 自动生成代码 请勿修改

        private UIBody3DMouseData mPrivateData = null;

        public UIBody3DMouseData Data 
        {
            get
            {
                return mData;
            }
        }
        
        private UIBody3DMouseData mData 
        {
            get
            {
                return mPrivateData ?? (mPrivateData = new UIBody3DMouseData());
            }
            set
            {
                mUIData = value;
                mPrivateData = value;    
            } 
        }


        #endregion

    }
}
