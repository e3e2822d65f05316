/*
 * A title-image panel whose only behaviour is storing its data in OnInit; every other lifecycle
 * hook is empty.
 */
using UnityEngine;
using UnityEngine.UI;
using QFramework;
using TMPro;




using UnityEngine.Events;

namespace QFramework.Example
{
    public class UIMainData : UIPanelData
    {
        public UIMainData()
        {
            
        }
    }
    public class UIMain : UIPanel
    {
        public const string Name = "UIMain";
        
        [SerializeField]
	public Image TitleImg;
        private UIMainData mPrivateData = null;

        protected override void OnInit(IUIData uiData = null)
        {
            // A missing or differently typed argument becomes an empty UIMainData.
            mData = uiData as UIMainData ?? new UIMainData();
        }
        protected override void OnOpen(IUIData uiData = null)
        {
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
		
            mData = null;
        }
        
        public UIMainData Data { get { return mData;} }

        /// <summary>
        /// The getter lazily creates data, so it never returns null. The setter also updates the
        /// base mUIData.
        /// </summary>
        UIMainData mData
        {
            get { return mPrivateData ??= new UIMainData(); }
            set
            {
                mUIData = value;
                mPrivateData = value;
            }
        }

    }
}
