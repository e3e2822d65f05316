/*
 * Lists every module from Global.Instance.appData whose type matches the chosen app type or All,
 * one button per module. Clicking a button stores the module as curModule, opens UILoading and
 * loads the module's scene. When exactly one module matches, it is loaded at once without a click.
 * After the scene loads, OnLoadFinished touches the controller singletons the module's
 * configuration calls for and initialises scoring. It then opens UIRightTop, sends OnModuleStart
 * and OnLoadingHide, and hides this panel. The back, settings and close buttons return to
 * UIModeSelect, open UISetting as a popup, and quit the application.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using QFramework;
using TMPro;
using UnityEngine.SceneManagement;




using UnityEngine.Events;

namespace QFramework.Example
{
    public class UIModuleSelectData : UIPanelData
    {
        public UIModuleSelectData()
        {
            
        }
    }
    public class UIModuleSelect : UIPanel
    {
        public const string Name = "UIModuleSelect";
        
        [SerializeField]
	public Image TitleImg;
	[SerializeField]
	public RectTransform Content;
	[SerializeField]
	public Button BtnItem;
	[SerializeField]
	public RectTransform set;
	[SerializeField]
	public Button setBtn;
	[SerializeField]
	public Button closeBtn;
	[SerializeField]
	public Button backBtn;
	    private UIModuleSelectData mPrivateData = null;

        protected override void OnInit(IUIData uiData = null)
        {
            mData = uiData as UIModuleSelectData ?? new UIModuleSelectData();

            backBtn.onClick.AddListener(() => {

                this.Hide();
                UIKit.OpenPanelAsync<UIModeSelect>(UILevel.Common).ToAction().StartGlobal();

            });

            setBtn.onClick.AddListener(() => { 
            
                UIKit.OpenPanelAsync<UISetting>(UILevel.PopUI).ToAction().Start(this);
            
            });

            closeBtn.onClick.AddListener(() => {

                // Application.Quit has no effect when running inside the Unity editor.
                Application.Quit();            
            
            });
        }
        protected override void OnOpen(IUIData uiData = null)
        {

            // Buttons are rebuilt on every open, so the old ones are removed first.
            Content.RemoveAllChildren();

            int openCount = 0;
            int targetIndex = 0;
            for (int i = 0; i < Global.Instance.appData.Modules.Count; i++)
            {
                XMLTool.Module module = Global.Instance.appData.Modules[i];
                Global.AppType result;
                // If the type text does not parse, result keeps the enum's zero value, and the
                // module is listed only if that value matches.
                Enum.TryParse(module.type, out result);

                if(result == Global.appTpe || result == Global.AppType.All)
                {
                    openCount++;
                    // The loop variable i is copied so that each click handler captures its own
                    // module index.
                    int index = i;
                    var go = Instantiate(BtnItem.gameObject, Content);

                    go.transform.Find("Label").GetComponent<TextMeshProUGUI>().text = module.ModuleName;
                    go.GetComponent<Button>().onClick.AddListener(() => 
                    {
                        Global.Instance.curModule = Global.Instance.appData.Modules[index];
                        UIKit.OpenPanelAsync<UILoading>(UILevel.PopUI).ToAction().StartGlobal(() => 
                        {
                            SceneManager.LoadSceneAsync(Global.Instance.curModule.Scene, LoadSceneMode.Single);
                            // sceneLoaded is raised when the asynchronous load completes, which
                            // happens after this call returns, so subscribing here still catches
                            // it.
                            SceneManager.sceneLoaded += OnLoadFinished;
                        });
                    });

                    // Holds the last matching index. When openCount is 1 it is the only match.
                    // With types [Exam, Study] and Study mode, the count is 1 and index 1 loads
                    // automatically. With [Exam, Study, All], the count is 2 and nothing loads
                    // until a click.
                    targetIndex = index;
                }
            }

            if(openCount == 1)
            {
                Global.Instance.curModule = Global.Instance.appData.Modules[targetIndex];
                UIKit.OpenPanelAsync<UILoading>(UILevel.PopUI).ToAction().StartGlobal(() =>
                {
                    SceneManager.LoadSceneAsync(Global.Instance.curModule.Scene, LoadSceneMode.Single);
                    SceneManager.sceneLoaded += OnLoadFinished;
                });
            }
        }

        private void OnLoadFinished(Scene arg0, LoadSceneMode arg1)
        {
            // The handler unsubscribes first, so later scene loads do not run it again.
            SceneManager.sceneLoaded -= OnLoadFinished;

            if (Global.Instance.curModule.Devices != null && Global.Instance.curModule.Devices.Count >0)
            {
                // The value is unused; only the Instance access matters. The same applies to the
                // other controller reads below.
                var devices = DeviceController.Instance;
            }
            
            if(Global.Instance.curModule.body3d != null)
            {
                var body3d = Body3DController.Instance;
            }

            if (Global.Instance.curModule.score != null)
            {
                ScoreController.Instance.Init();
            }
            if (Global.Instance.curModule.Operations != null && Global.Instance.curModule.Operations.Count>0)
            {
                var operation = OperationController.Instance;

            }

            if(Global.Instance.curModule.FSM.Count > 0)
            {
                var fsm = StateMachineController.Instance;
            }

            // The right-top panel finishes opening before the module start and loading-hide events
            // are sent, and before this panel hides.
            UIKit.OpenPanelAsync<UIRightTop>().ToAction().StartGlobal(() =>
            {
                TypeEventSystem.Global.Send<OnModuleStart>();
                TypeEventSystem.Global.Send<OnLoadingHide>();
                this.Hide();
            });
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
		TitleImg = null;
		Content = null;
		BtnItem = null;
		set = null;
		setBtn = null;
		closeBtn = null;
		backBtn = null;
	
            mData = null;
        }
        
        public UIModuleSelectData Data { get { return mData;} }

        UIModuleSelectData mData
        {
            get { return mPrivateData ??= new UIModuleSelectData(); }
            set
            {
                mUIData = value;
                mPrivateData = value;
            }
        }

    }
}
