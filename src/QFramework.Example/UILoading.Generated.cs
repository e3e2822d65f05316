/*
 * A loading overlay driven by global events. OnLoadingShow shows it when it is inactive, and
 * OnLoadingHide and OnModuleQuit hide it. Every open restarts the DOTween animation on the icon.
 * The handlers are registered in OnInit and removed when the GameObject is destroyed, so the
 * events have no effect until the panel has been opened once.
 */
using UnityEngine;
using UnityEngine.UI;
using QFramework;
using TMPro;




using UnityEngine.Events;

namespace QFramework.Example
{
    public class UILoadingData : UIPanelData
    {
        public UILoadingData()
        {
            
        }
    }
    public class UILoading : UIPanel
    {
        public const string Name = "UILoading";
        
        [SerializeField]
	public Image Icon;
	[SerializeField]
	public TextMeshProUGUI Label;

        private UILoadingData mPrivateData = null;
        protected override void OnInit(IUIData uiData = null)
        {
            mData = uiData as UILoadingData ?? new UILoadingData();
            TypeEventSystem.Global.Register<OnModuleQuit>((arg) =>
            {
                Hide();
            }).UnRegisterWhenGameObjectDestroyed(gameObject);
            TypeEventSystem.Global.Register<OnLoadingShow>((arg) =>
            {
                // Show is called only when the GameObject is inactive, so repeated OnLoadingShow
                // events do not re-show a visible panel.
                if(!gameObject.activeSelf)
                {
                    Show();
                }
            }).UnRegisterWhenGameObjectDestroyed(gameObject);
            TypeEventSystem.Global.Register<OnLoadingHide>((arg) => 
            {
                Hide();
            }).UnRegisterWhenGameObjectDestroyed(gameObject);
        }
        protected override void OnOpen(IUIData uiData = null)
        {
            // DORestart replays the icon's tween from its start on every open.
            Icon.GetComponent<DG.Tweening.DOTweenAnimation>().DORestart();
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
		Icon = null;
		Label = null;
		
            mData = null;
        }
        
        public UILoadingData Data { get { return mData;} }

        /// <summary>
        /// The getter lazily creates data, so it never returns null. The setter keeps mUIData and
        /// the private field in step.
        /// </summary>
        UILoadingData mData
        {
            get { return mPrivateData ??= new UILoadingData(); }
            set
            {
                mUIData = value;
                mPrivateData = value;
            }
        }

    }
}
