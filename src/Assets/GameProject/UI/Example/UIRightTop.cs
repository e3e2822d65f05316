/*
 * Runs the top-right toolbar of a module screen. Each action has an icon and a text button, and
 * both are bound to the same handler. Score, instructions and settings open as Pop-level panels.
 * Close, back and home first open a UITipWindow whose first button carries the action. The
 * confirmed back and home actions hide the toolbar, broadcast OnModuleQuit so panels listening for
 * it hide, and open a Bot-level selection panel. OnOpen shows the current module's name and shows
 * the Score area only in Exam mode.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace QFramework.Example
{
    public class UIRightTopData : UIPanelData
    {
    }
    public class UIRightTop : UIPanel
    {
		public const string Name = "UIRightTop";

		[SerializeField]
		public Button homeIcon;
		[SerializeField]
		public Button homeBtn;
		[SerializeField]
		public RectTransform Score;
		[SerializeField]
		public Button scoreIcon;
		[SerializeField]
		public Button scoreBtn;
		[SerializeField]
		public Button desIcon;
		[SerializeField]
		public Button desBtn;
		[SerializeField]
		public Button setIcon;
		[SerializeField]
		public Button setBtn;
		[SerializeField]
		public Button closeIcon;
		[SerializeField]
		public Button closeBtn;
		[SerializeField]
		public Button backBtn;
		[SerializeField]
		public TextMeshProUGUI Title;

		private UIRightTopData mPrivateData;

		protected override void OnInit(IUIData uiData = null)
		{
			mData = uiData as UIRightTopData ?? new UIRightTopData();
			// Each icon and its text button get the same handler, so either one triggers the same
			// action.
			setBtn.onClick.AddListener(OnSetClick);
			setIcon.onClick.AddListener(OnSetClick);
            closeBtn.onClick.AddListener(OnCloseClick);
            closeIcon.onClick.AddListener(OnCloseClick);
            backBtn.onClick.AddListener(OnBackClick);
            homeIcon.onClick.AddListener(OnHomeClick);
            homeBtn.onClick.AddListener(OnHomeClick);
            desBtn.onClick.AddListener(OnDesClick);
            desIcon.onClick.AddListener(OnDesClick);
            scoreBtn.onClick.AddListener(OnScoreClick);
            scoreIcon.onClick.AddListener(OnScoreClick);
        }

        public void OnScoreClick()
        {
            UIKit.OpenPanelAsync<UIScore>(UILevel.Pop).ToAction().StartGlobal();
        }

        public void OnDesClick()
        {
            UIInstructionData data = new UIInstructionData();
            data.isRightTop = true;
            UIKit.OpenPanelAsync<UIInstruction>(UILevel.Pop,data).ToAction().StartGlobal();
        }

        public void OnSetClick()
        {
            UIKit.OpenPanelAsync<UISetting>(UILevel.Pop).ToAction().StartGlobal();
        }

        public void OnCloseClick()
        {
            UITipWindowData data = new UITipWindowData();
            data.txt = "是否关闭软件？";
            // Only the first button is given an OnClick; the second is given none.
            data.btns.Add(new UITipWindowData.ItemData { txt = "是", OnClick = () => {
                Application.Quit();
            } });
            data.btns.Add(new UITipWindowData.ItemData { txt = "否" });
            UIKit.OpenPanelAsync<UITipWindow>(UILevel.Pop,data).ToAction().StartGlobal();
        }
        public void OnBackClick()
        {
            // Counts the modules whose type matches the current module's. For example, three
            // modules of the current type give 3, so the back prompt that leads to UIModuleSelect
            // is shown; a lone module gives 1 and falls through to OnHomeClick.
            int sameTypeCount = 0;
            foreach (var item in Global.Instance.appData.Modules)
            {
                if (item.type == Global.Instance.curModule.type)
                {
                    sameTypeCount++;
                }
            }
            if (sameTypeCount > 1)
            {
                UITipWindowData data = new UITipWindowData();
                data.txt = "是否退出当前模块？";
                data.btns.Add(new UITipWindowData.ItemData
                {
                    txt = "是",
                    OnClick = () =>
                    {
                        // The toolbar hides first, then OnModuleQuit is sent, and the selection
                        // panel opens last, at Bot level.
                        Hide();
                        TypeEventSystem.Global.Send(new OnModuleQuit());
                        UIKit.OpenPanelAsync<UIModuleSelect>(UILevel.Bot).ToAction().StartGlobal();
                    }
                });
                data.btns.Add(new UITipWindowData.ItemData
                {
                    txt = "否"
                });
                UIKit.OpenPanelAsync<UITipWindow>(UILevel.Pop, data).ToAction().StartGlobal();
            }
            else
            {
                OnHomeClick();
            }
        }

        public void OnHomeClick()
        {
            UITipWindowData data = new UITipWindowData();
            data.txt = "是否返回首页？";
            data.btns.Add(new UITipWindowData.ItemData
            {
                txt = "是",
                OnClick = () =>
                {
                    Hide();
                    TypeEventSystem.Global.Send(new OnModuleQuit());
                    UIKit.OpenPanelAsync<UIModeSelect>(UILevel.Bot).ToAction().StartGlobal();
                }
            });
            data.btns.Add(new UITipWindowData.ItemData
            {
                txt = "否"
            });
            UIKit.OpenPanelAsync<UITipWindow>(UILevel.Pop, data).ToAction().StartGlobal();
        }
        protected override void OnOpen(IUIData uiData = null)
		{
			Title.text = Global.Instance.curModule.ModuleName;
            // Any other app type leaves the Score area's active state as it was.
            switch (Global.appTpe)
            {
                case Global.AppType.Study:
                    Score.gameObject.SetActive(false);
                    break;
                case Global.AppType.Exam:
                    Score.gameObject.SetActive(true);
                    break;
                default:
                    break;
            }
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
			homeIcon = null;
			homeBtn = null;
			Score = null;
			scoreIcon = null;
			scoreBtn = null;
			desIcon = null;
			desBtn = null;
			setIcon = null;
			setBtn = null;
			closeIcon = null;
			closeBtn = null;
			backBtn = null;
			Title = null;
			
			mData = null;
		}
		
		public UIRightTopData Data
		{
			get
			{
				return mData;
			}
		}

        private UIRightTopData mData
        {
            get
            {
                return mPrivateData ?? (mPrivateData = new UIRightTopData());
            }
            set
            {
                mUIData = value;
                mPrivateData = value;
            }
        }
    }
}
