/*
 * Lets the user choose study or exam mode. Either button hides this panel, writes the choice to
 * the static Global.appTpe and opens UIModuleSelect, whose OnOpen filters modules by that value.
 * StartGlobal keeps the open action running even though this panel is already hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using QFramework;
using TMPro;




using UnityEngine.Events;

namespace QFramework.Example
{
    public class UIModeSelectData : UIPanelData
    {
        public UIModeSelectData()
        {
            
        }
    }
    public class UIModeSelect : UIPanel
    {
        public const string Name = "UIModeSelect";
        
        [SerializeField]
	public Image TitleImg;
	[SerializeField]
	public Button TechBtn;
	[SerializeField] 
	public Button ExamBtn;

        private UIModeSelectData mPrivateData = null;

        protected override void OnInit(IUIData uiData = null)
        {
            mData = uiData as UIModeSelectData ?? new UIModeSelectData();

            TechBtn.onClick.AddListener(() => {

                this.Hide();
                // The mode must be set before UIModuleSelect opens, because its OnOpen reads
                // Global.appTpe to pick which modules to list.
                Global.appTpe = Global.AppType.Study;
                UIKit.OpenPanelAsync<UIModuleSelect>(UILevel.Common).ToAction().StartGlobal();            
            
            });

            ExamBtn.onClick.AddListener(() => {

                this.Hide();
                Global.appTpe = Global.AppType.Exam;
                UIKit.OpenPanelAsync<UIModuleSelect>(UILevel.Common).ToAction().StartGlobal();            
            
            });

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
		TechBtn = null;
		ExamBtn = null;
		
            mData = null;
        }
        
        public UIModeSelectData Data { get { return mData;} }

        /// <summary>
        /// The getter lazily creates data, so it never returns null. The setter also updates the
        /// base mUIData.
        /// </summary>
        UIModeSelectData mData
        {
            get { return mPrivateData ??= new UIModeSelectData(); }
            set
            {
                mUIData = value;
                mPrivateData = value;
            }
        }

    }
}
