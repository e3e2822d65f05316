/*
 * Shows a collapsible tree of body parts built from the Body passed on open, with a search box and
 * a three-state visibility button for each part. OnOpen clears and rebuilds the tree recursively
 * and registers one ObjBtnData per Body in objBtnDataMap. Every ObjBtnData shares that map, so a
 * click can push its state down to child parts and recompute the state of each ancestor. Search
 * walks the labels of the built tree rather than the Body data and adds a result row for each
 * match. Hiding plays the root's open tween backwards and calls the base Hide only when the tween
 * completes.
 */
using QFramework;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using static XMLTool.Body3D;
using DG.Tweening;
using System.Linq;

namespace QFramework.Example
{
    public class UIBody3DMenuTreeData : UIPanelData
    {
        public Body body;
    }
    public class UIBody3DMenuTree : UIPanel
    {
        [SerializeField] public RectTransform RootContent;
        [SerializeField] public TMP_InputField Input;
        [SerializeField] public Button Close;
        [SerializeField] public RectTransform Content;
        [SerializeField] public RectTransform SearchContent;
        [SerializeField] public RectTransform Item;
        [SerializeField] public RectTransform SearchItem;

        public const string Name = "UIBody3DMenuTree";
        
        /// <summary>
        /// Tween on RootContent, played forward on open and backwards on hide.
        /// </summary>
        DOTweenAnimation contentAnim;
        /// <summary>
        /// Maps each search result row to the tree item it was created from; it is rebuilt on each
        /// search.
        /// </summary>
        Dictionary<GameObject, GameObject> searchItemMap = new Dictionary<GameObject, GameObject>();
        /// <summary>
        /// Holds one entry per Body in the current tree; BuildTreeUI fills it, and ObjBtnData and
        /// the search result buttons read it.
        /// </summary>
        Dictionary<Body, ObjBtnData> objBtnDataMap = new Dictionary<Body, ObjBtnData>();
        protected override void OnInit(IUIData uiData = null)
        {
            TypeEventSystem.Global.Register<OnModuleQuit>(OnModuleQuithandler).UnRegisterWhenGameObjectDestroyed(this);
            contentAnim = RootContent.GetComponent<DOTweenAnimation>();
            // Starts the closing tween, then tells listeners through a string event that the tree
            // closed.
            Close.onClick.AddListener(() => {
                Hide();
                StringEventSystem.Global.Send("OnUIBody3DMenuTreeClose");
            });
            // Selecting the field switches from the tree to the search list at once, before any
            // text is entered.
            Input.onSelect.AddListener((str)=> {
                SearchContent.gameObject.SetActive(true);
                Content.gameObject.SetActive(false);
            });
            Input.onEndEdit.AddListener((str) => {
                // Submitting an empty query restores the tree and discards the old results.
                if (string.IsNullOrEmpty(str))
                {
                    SearchContent.gameObject.SetActive(false);
                    Content.gameObject.SetActive(true);
                    SearchContent.RemoveAllChildren();
                    return;
                }
                SearchContent.gameObject.SetActive(true);
                Content.gameObject.SetActive(false);
                RefreshSearchContent(str);
            });
        }
        private void OnModuleQuithandler(OnModuleQuit quit)
        {
            Hide();
        }
        protected override void OnOpen(IUIData uiData = null)
        {
            mData = uiData as UIBody3DMenuTreeData ?? new UIBody3DMenuTreeData();
            // Removes any pending base Hide left by an earlier close, so the restarted tween does
            // not hide the panel again when it finishes.
            contentAnim.onComplete?.RemoveAllListeners();
            contentAnim.DORestart();

            Content.RemoveAllChildren();
            // The map must be cleared together with the old items, since Add in BuildTreeUI throws
            // on a Body that is already present.
            objBtnDataMap.Clear();
            BuildTreeUI(mData.body);
        }
        /// <summary>
        /// Creates one item per sub-body and nests its children under that item's SubContent. The
        /// left padding is depth × 15, so depth 2 gives 30. Items below depth 0 start hidden and
        /// appear only when the expand toggle of their parent is turned on; leaf items get no
        /// expand toggle.
        /// </summary>
        void BuildTreeUI(Body data, int depth = 0, Transform parent = null)
        {
            foreach (var mb in data.subBody)
            {
                Body one = mb.Value;
                Transform tParent = parent != null ? parent : Content;
                GameObject item = GameObject.Instantiate(Item.gameObject, tParent);
                item.name = one.Name;

                Toggle startBtn = item.transform.Find("ToggleContent/UI").GetComponent<Toggle>();
                Button btn = item.transform.Find("ToggleContent/Obj").GetComponent<Button>();
                item.transform.Find("ToggleContent/Label").GetComponentInChildren<TextMeshProUGUI>(true).text = one.Name;
                item.transform.Find("ToggleContent").GetComponent<HorizontalLayoutGroup>().padding = new RectOffset(depth * 15, 5, 2, 2);
                if (depth != 0)
                {
                    item.SetActive(false);
                }
                Transform subContent = item.transform.Find("SubContent");
                startBtn.onValueChanged.AddListener((isOn) => {
                    // Shows or hides only the direct children; deeper items keep their own active
                    // state.
                    for (int i = 0; i < subContent.childCount; i++)
                    {
                        subContent.GetChild(i).gameObject.SetActive(isOn);
                    }
                });
                // The new ObjBtnData hooks its own click handler onto the item's Obj button.
                objBtnDataMap.Add(one, new ObjBtnData(objBtnDataMap, btn, one));
                if (one.subBody.Count > 0)
                {
                    startBtn.gameObject.SetActive(true);
                    BuildTreeUI(one, depth + 1, subContent);
                }
                else
                {
                    startBtn.gameObject.SetActive(false);
                }
            }
        }

        void SetSubObjActive(Body body,bool isOn,Transform subContent)
        {
            GameObject obj = Utility.FindObj(body.Path);
            if (obj != null)
            {
                obj.SetActive(isOn);
            }
            int i = 0;
            foreach (var mb in body.subBody)
            {
                Body one = mb.Value;
                if (subContent.childCount > i)
                {
                    Transform child = subContent.GetChild(i);
                    child.transform.Find("ToggleContent/Obj").GetComponent<Toggle>().isOn = isOn;
                    Transform sub = child.transform.Find("SubContent");
                    SetSubObjActive(one, isOn, sub);
                }
                i++;
            }
        }
        void RefreshSearchContent(string str)
        {
            // Each search starts from nothing, and its results are rebuilt from the current tree.
            searchItemMap.Clear();
            SearchContent.RemoveAllChildren();
            CheckChildren(Content, str);
        }
        /// <summary>
        /// Walks the built tree depth-first. Every item whose label text contains the query gets a
        /// result row, and the walk continues into its SubContent whether or not it matched. The
        /// match is case-sensitive. Every tree item needs a SubContent child, because the result of
        /// that lookup is used without a null check.
        /// </summary>
        private void CheckChildren(Transform parent,string str)
        {
            for (int i = 0; i < parent.childCount; i++)
            {
                Transform child = parent.GetChild(i);
                
                Transform label = child.Find("ToggleContent/Label");
                if (label != null)
                {
                    TextMeshProUGUI text = label.GetComponent<TextMeshProUGUI>();

                    if (text != null)
                    {
                        string name = text.text;

                        // 检查是否包含搜索字符串
                        if (name.Contains(str))
                        {
                            var item = GameObject.Instantiate(SearchItem.gameObject, SearchContent);
                            searchItemMap.Add(item, child.gameObject);
                            Transform sub = child.Find("SubContent");
                            // Items with children become group rows, whose button sets that tree
                            // item's part and all its descendants to Full; leaf rows only show the
                            // name.
                            if (sub.childCount > 0)
                            {
                                Button btn=item.transform.Find("Button").GetComponent<Button>();
                                btn.onClick.AddListener(() => {
                                    Button obj = child.Find("ToggleContent/Obj").GetComponent<Button>();
                                    // Finds the ObjBtnData whose button is this tree item's Obj
                                    // button; First throws if no entry matches, so every tree item
                                    // must have one.
                                    objBtnDataMap.Values.First(d => d.btn == obj).SetStatus(ObjToggleStatus.Full);
                                });
                                Transform t = btn.transform.Find("Label");
                                if (t != null)
                                {
                                    TextMeshProUGUI textMesh=t.GetComponent<TextMeshProUGUI>();
                                    if (textMesh != null)
                                    {
                                        textMesh.text = "组" + name+">";
                                    }
                                }
                            }
                            else
                            {
                                Transform t = item.transform.Find("Button/Label");
                                if (t != null)
                                {
                                    TextMeshProUGUI textMesh = t.GetComponent<TextMeshProUGUI>();
                                    if (textMesh != null)
                                    {
                                        textMesh.text = name+ ">";
                                    }
                                }
                            }
                        }
                        CheckChildren(child.Find("SubContent"), str);
                    }
                }
            }
        }
        protected override void OnShow()
        {
        }
        /// <summary>
        /// Plays the open tween backwards and defers base.Hide until it completes. onComplete is
        /// created if absent and cleared first, so only one deferred hide is queued.
        /// </summary>
        public override void Hide()
        {
            if (contentAnim.onComplete == null)
            {
                contentAnim.onComplete = new UnityEngine.Events.UnityEvent();

            }
            contentAnim.onComplete.RemoveAllListeners();
            contentAnim.DOPlayBackwards();
            contentAnim.onComplete.AddListener(() => {
                base.Hide();
            });
        }
        protected override void OnHide()
        {
        }

        protected override void OnClose()
        {
        }
        protected override void ClearUIComponents()
        {
            RootContent = null;
            Input = null;
            Close = null;
            Content = null;
            SearchContent = null;
            Item = null;
            SearchItem = null;
            mData = null;
        }
        
        #region 自动生成代码 请勿修改

        private UIBody3DMenuTreeData mPrivateData = null;

        public UIBody3DMenuTreeData Data 
        {
            get
            {
                return mData;
            }
        }
        
        private UIBody3DMenuTreeData mData 
        {
            get
            {
                return mPrivateData ?? (mPrivateData = new UIBody3DMenuTreeData());
            }
            set
            {
                mUIData = value;
                mPrivateData = value;    
            } 
        }
        #endregion


        /// <summary>
        /// Holds the three-state visibility of one part together with its button and the shared
        /// map. Changes flow down through SetStatus on the children and up through SetUpStatus on
        /// the ancestors.
        /// </summary>
        class ObjBtnData
        {
            public ObjBtnData(Dictionary<Body, ObjBtnData> objBtnDataMap, Button btn, Body body)
            {
                this.objBtnDataMap = objBtnDataMap;
                this.btn = btn;
                this.body = body;

                // A click turns None or Half into Full and turns Full into None; clicking never
                // produces Half, which is only set on ancestors.
                btn.onClick.AddListener(() => {
                    switch (status)
                    {
                        case ObjToggleStatus.None:
                        case ObjToggleStatus.Half:
                            SetStatus(ObjToggleStatus.Full);
                            break;
                        case ObjToggleStatus.Full:
                            SetStatus(ObjToggleStatus.None);
                            break;
                        default:
                            break;
                    }
                });
            }
            public Button btn;
            public Body body;
            /// <summary>
            /// Starts as None, the enum's default value.
            /// </summary>
            public ObjToggleStatus status;
            /// <summary>
            /// The constructor replaces this with the panel's map, so every instance sees the same
            /// entries.
            /// </summary>
            public Dictionary<Body, ObjBtnData> objBtnDataMap = new Dictionary<Body, ObjBtnData>();

            public void SetStatus(ObjToggleStatus status)
            {
                this.status = status;
                RefreshStatus();
            }
            /// <summary>
            /// None and Full push the same state to every child that has an entry, then recompute
            /// each ancestor from its children. Half changes only this part and marks the ancestors
            /// Half without checking siblings. Each branch first shows or hides the scene object
            /// and updates the marks last.
            /// </summary>
            public void RefreshStatus()
            {
                switch (status)
                {
                    case ObjToggleStatus.None:
                        CheckActive();
                        foreach (var mb in body.subBody)
                        {

                            Body one = mb.Value;
                            if (objBtnDataMap.ContainsKey(one))
                            {
                                objBtnDataMap[one].SetStatus(ObjToggleStatus.None);
                            }
                        }
                        SetUpStatus(body, true);
                        break;
                    case ObjToggleStatus.Half:
                        CheckActive();
                        SetUpStatus(body, false);
                        break;
                    case ObjToggleStatus.Full:
                        CheckActive();
                        foreach (var mb in body.subBody)
                        {

                            Body one = mb.Value;
                            if (objBtnDataMap.ContainsKey(one))
                            {
                                objBtnDataMap[one].SetStatus(ObjToggleStatus.Full);
                            }
                        }
                        SetUpStatus(body, true);
                        break;
                    default:
                        break;
                }
                RefreshUI();
            }
            /// <summary>
            /// The scene object is active in Half and Full and inactive in None.
            /// </summary>
            public void CheckActive()
            {
                switch(status)
                {
                    case ObjToggleStatus.None:
                        Utility.FindObj(body.Path).SetActive(false);
                        break; 
                    case ObjToggleStatus.Half:
                    case ObjToggleStatus.Full:
                        Utility.FindObj(body.Path).SetActive(true);
                        break;
                    default:
                        break;
                }
            }
            /// <summary>
            /// Updates an ancestor without pushing the state down to its children, which would
            /// overwrite their mixed states.
            /// </summary>
            public void RefreshParent(ObjToggleStatus status)
            {
                this.status = status;
                CheckActive();
                RefreshUI();
            }

            /// <summary>
            /// With needCheck, the parent's state follows its children: all Full gives Full, all
            /// None gives None, and anything else gives Half. For children Full and None, the None
            /// clears isHaveFull and the Full clears isHaveNone, so the parent becomes Half. The
            /// check then repeats one level up. A child with no map entry forces Half. Without
            /// needCheck, every ancestor is set to Half.
            /// </summary>
            public void SetUpStatus(Body body, bool needCheck)
            {
                Body par = body.parent;
                if (par != null && objBtnDataMap.ContainsKey(par))
                {
                    if (needCheck)
                    {
                        bool isHaveFull = true;
                        bool isHaveNone = true;
                        foreach (var mb in par.subBody)
                        {
                            Body one = mb.Value;
                            if (objBtnDataMap.ContainsKey(one))
                            {
                                ObjToggleStatus status = objBtnDataMap[one].status;
                                switch (status)
                                {
                                    case ObjToggleStatus.None:
                                        isHaveFull = false;
                                        break;
                                    case ObjToggleStatus.Half:
                                        isHaveFull = false;
                                        isHaveNone = false;
                                        break;
                                    case ObjToggleStatus.Full:
                                        isHaveNone = false;
                                        break;
                                    default:
                                        isHaveFull = false;
                                        isHaveNone = false;
                                        break;
                                }
                            }
                            else
                            {
                                isHaveFull = false;
                                isHaveNone = false;
                                break;
                            }
                        }
                        if (isHaveFull)
                        {
                            objBtnDataMap[par].RefreshParent(ObjToggleStatus.Full);
                        }
                        else if (isHaveNone)
                        {
                            objBtnDataMap[par].RefreshParent(ObjToggleStatus.None);
                        }
                        else
                        {
                            objBtnDataMap[par].RefreshParent(ObjToggleStatus.Half);
                        }
                        SetUpStatus(par, true);
                    }
                    else
                    {
                        if (objBtnDataMap.ContainsKey(par))
                        {
                            // SetStatus with Half already climbs to the next ancestor through
                            // RefreshStatus, and the call after it walks the same chain again.
                            objBtnDataMap[par].SetStatus(ObjToggleStatus.Half);
                            SetUpStatus(par, false);
                        }
                    }
                }
                
            }
            /// <summary>
            /// Shows the Full or Half mark under the button; None hides both marks.
            /// </summary>
            public void RefreshUI()
            {
                switch (status)
                {
                    case ObjToggleStatus.None:
                        btn.transform.Find("Full").gameObject.SetActive(false);
                        btn.transform.Find("Half").gameObject.SetActive(false);
                        break;
                    case ObjToggleStatus.Half:
                        btn.transform.Find("Full").gameObject.SetActive(false);
                        btn.transform.Find("Half").gameObject.SetActive(true);
                        break;
                    case ObjToggleStatus.Full:
                        btn.transform.Find("Full").gameObject.SetActive(true);
                        btn.transform.Find("Half").gameObject.SetActive(false);
                        break;
                    default:
                        break;
                }
            }
        }
        enum ObjToggleStatus
        {
            None,
            Half,
            Full
        }
    }
}
