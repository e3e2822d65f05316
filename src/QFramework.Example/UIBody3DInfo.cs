/*
 * Drives a detail panel for one selected body part: on open it takes the part from the panel data,
 * shows its name and tip text, finds the matching scene object and builds a breadcrumb of the
 * part's ancestors. The toggles and buttons are wired once in OnInit and then act on that found
 * object, so Refresh must run before any of them is used; OnOpen makes sure it does. Single and
 * BackBtn switch between two button sets. ShowTip grows or shrinks the Content height, starting
 * from a base height captured at init.
 */
using QFramework;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using QFramework.Example;
using DG.Tweening;



namespace QFramework.Example
{
    public class UIBody3DInfo : UIPanel
    {
        [SerializeField] public RectTransform Content;
        [SerializeField] public Toggle Group;
        [SerializeField] public TextMeshProUGUI PartName;
        [SerializeField] public Toggle ShowTip;
        [SerializeField] public Toggle AudioBtn;
        [SerializeField] public Toggle AudioSpeed;
        [SerializeField] public RectTransform Center;
        [SerializeField] public RectTransform ListContent;
        [SerializeField] public TextMeshProUGUI Des;
        [SerializeField] public Button BackBtn;
        [SerializeField] public Toggle Active;
        [SerializeField] public Toggle Transparent;
        [SerializeField] public Button Single;
        [SerializeField] public Toggle TransparentOther;
        [SerializeField] public Image ListItem;

        public const string Name = "UIBody3DInfo";
        
        /// <summary>
        /// Scene object for the current part, looked up by path in Refresh; the Active, Transparent
        /// and TransparentOther handlers all act on it.
        /// </summary>
        GameObject obj;
        /// <summary>
        /// Content height as laid out at init, used as the collapsed height for the ShowTip tween.
        /// </summary>
        float bgH;
        protected override void OnInit(IUIData uiData = null)
        {
            // The panel hides itself whenever a module-quit event is sent; the registration is
            // dropped when this GameObject is destroyed.
            TypeEventSystem.Global.Register<OnModuleQuit>(OnModuleQuithandler).UnRegisterWhenGameObjectDestroyed(this);
            bgH = Content.sizeDelta.y;
            Group.onValueChanged.AddListener((isOn) =>
            {
                // Broadcasts the new single or multi-select mode first, then swaps the label text
                // to match.
                TypeEventSystem.Global.Send(new OnBody3DGroupTypeChanged() { isGroup = isOn } );
                if (isOn)
                {
                    Group.transform.Find("Label").GetComponent<TextMeshProUGUI>().text = "多选";
                }
                else
                {
                    Group.transform.Find("Label").GetComponent<TextMeshProUGUI>().text = "单选";
                }
            });
            Active.onValueChanged.AddListener((isOn) =>
            {
                // Shows or hides the part's scene object, then relabels the toggle to name the
                // opposite action.
                obj.SetActive(isOn);
                if (isOn)
                {
                    Active.transform.Find("Label").GetComponent<TextMeshProUGUI>().text = "隐藏";
                }
                else
                {
                    Active.transform.Find("Label").GetComponent<TextMeshProUGUI>().text = "显示";
                }
            });
            Transparent.onValueChanged.AddListener((isOn) =>
            {
                if (isOn)
                {
                    Transparent.transform.Find("Label").GetComponent<TextMeshProUGUI>().text = "实体";
                }
                else
                {
                    Transparent.transform.Find("Label").GetComponent<TextMeshProUGUI>().text = "透明";
                }
                // Passes the toggle state to Utility.SetSurfaceType for the object's MeshRenderer
                // material; the object needs a MeshRenderer, or GetComponent returns null.
                Utility.SetSurfaceType(obj.GetComponent<MeshRenderer>().material, isOn);
            });
            Single.onClick.AddListener(() => {
                // Enters a single-part view: the controller is told false, the per-part buttons
                // are hidden and BackBtn is shown; the BackBtn handler below undoes each of these
                // steps.
                Body3DController.Instance.Active(false);
                BackBtn.gameObject.SetActive(true);
                Active.gameObject.SetActive(false);
                Single.gameObject.SetActive(false);
                Transparent.gameObject.SetActive(false);
                TransparentOther.gameObject.SetActive(false);
            });
            TransparentOther.onValueChanged.AddListener((isOn) =>
            {
                if (isOn)
                {
                    TransparentOther.transform.Find("Label").GetComponent<TextMeshProUGUI>().text = "实体其他";
                }
                else
                {
                    TransparentOther.transform.Find("Label").GetComponent<TextMeshProUGUI>().text = "透明其他";
                }
                // Applies the change to the other parts through the controller, passing the
                // current object and the toggle state.
                Body3DController.Instance.Transparent(obj, isOn, true);
            });
            BackBtn.onClick.AddListener(() => {
                Body3DController.Instance.Active(true);
                BackBtn.gameObject.SetActive(false);
                Active.gameObject.SetActive(true);
                Single.gameObject.SetActive(true);
                Transparent.gameObject.SetActive(true);
                TransparentOther.gameObject.SetActive(true);
            });
            ShowTip.onValueChanged.AddListener((isOn) => {
                if (isOn)
                {
                    // Tweens only the height over 0.2 seconds and keeps the width; for example,
                    // with bgH 200 and a Center height of 150 it grows to 350, and the off branch
                    // returns it to 200.
                    DOTween.To(() => Content.sizeDelta.y, (v) => Content.sizeDelta = new Vector2(Content.sizeDelta.x, v), bgH + Center.sizeDelta.y, 0.2f);
                }
                else
                {
                    DOTween.To(() => Content.sizeDelta.y, (v) => Content.sizeDelta = new Vector2(Content.sizeDelta.x, v), bgH, 0.2f);
                }
            });
            AudioBtn.onValueChanged.AddListener((isOn) => {
                // AudioSpeed is only visible while AudioBtn is on.
                AudioSpeed.gameObject.SetActive(isOn);
            });
            AudioSpeed.onValueChanged.AddListener((isOn) => {

            });
        }
        private void OnModuleQuithandler(OnModuleQuit quit)
        {
            Hide();
        }
        public void RefreshTipPath()
        {
            // Clears the old breadcrumb before rebuilding it; otherwise each refresh would append
            // a second chain.
            ListContent.RemoveAllChildren();
            ListItemFacotry(mData.body);
        }
        public void Refresh()
        {
            PartName.text = mData.body.Name;
            obj = Utility.FindObj(mData.body.Path);

            Des.text = mData.body.Tip; 
            RefreshTipPath();
        }
        /// <summary>
        /// Builds the breadcrumb by walking up the parent chain, moving each new item to the first
        /// sibling slot so the root ends up first. For C whose parent is B whose parent is A, C is
        /// added, then B is placed before it, then A, giving "A&gt;", "B&gt;", "C&gt;".
        /// </summary>
        public void ListItemFacotry(XMLTool.Body3D.Body body)
        {
            GameObject item = GameObject.Instantiate(ListItem.gameObject, ListContent);
            item.transform.Find("Label").GetComponent<TextMeshProUGUI>().text = body.Name+">";
            item.transform.SetAsFirstSibling();
            if (body.parent != null)
            {
                ListItemFacotry(body.parent);
            }
        }
        protected override void OnOpen(IUIData uiData = null)
        {
            // Falls back to empty data when the caller passes none or passes another data type.
            mData = uiData as UIBody3DInfoData ?? new UIBody3DInfoData();
            Refresh();
        }

        protected override void OnShow()
        {
        }

        protected override void OnHide()
        {
        }

        protected override void OnClose()
        {
        }
        protected override void ClearUIComponents()
        {
            Content = null;
            Group = null;
            PartName = null;
            ShowTip = null;
            AudioBtn = null;
            AudioSpeed = null;
            Center = null;
            ListContent = null;
            Des = null;
            BackBtn = null;
            Active = null;
            Transparent = null;
            Single = null;
            TransparentOther = null;
            ListItem = null;
            mData = null;
        }
        
        #region 自动生成代码 请勿修改

        private UIBody3DInfoData mPrivateData = null;

        public UIBody3DInfoData Data 
        {
            get
            {
                return mData;
            }
        }
        
        /// <summary>
        /// Reads create empty data lazily, so Data never returns null; writes also set the base
        /// class's mUIData so both stay in step.
        /// </summary>
        private UIBody3DInfoData mData 
        {
            get
            {
                return mPrivateData ?? (mPrivateData = new UIBody3DInfoData());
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
