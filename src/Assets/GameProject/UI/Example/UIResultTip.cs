/*
 * Shows a right or wrong result banner with a text label, then closes on a click or after a delay
 * and runs the caller's callback on the way out. OnOpen turns on only the Right or Wrong image, as
 * isRight decides, and writes the unescaped label into that image's Bg/Label text. It then sets up
 * one way to close: a click listener when autoHideTime is -1, otherwise an ActionKit delay started
 * on this panel. Both ways end in SetHide. A module quit or a step change hides the panel without
 * running the callback.
 */
using System;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace QFramework.Example
{
    public class UIResultTipData : UIPanelData
    {
        public bool isRight;
        public string label;
        public Action callback;
        /// <summary>
        /// Seconds before the tip closes itself. The default of -1 means it waits for a click
        /// instead.
        /// </summary>
        public float autoHideTime = -1;
    }
    public class UIResultTip : UIPanel
    {
		public const string Name = "UIResultTip";

		[SerializeField]
		public Image Right;
		[SerializeField]
		public Image Wrong;

		private UIResultTipData mPrivateData;

		protected override void OnInit(IUIData uiData = null)
		{
			mData = uiData as UIResultTipData ?? new UIResultTipData();
            Right.gameObject.SetActive(false);
            Wrong.gameObject.SetActive(false);
            TypeEventSystem.Global.Register<OnModuleQuit>((arg) =>
            {
                Hide();
            }).UnRegisterWhenGameObjectDestroyed(gameObject);
        }
        private void OnStepChanged(OperationController.StepStatusOnChange change)
        {
            Hide();
        }

        protected override void OnOpen(IUIData uiData = null)
        {
            TypeEventSystem.Global.Register<OperationController.StepStatusOnChange>(OnStepChanged).UnRegisterWhenDisabled(gameObject);
            // Both images are turned off first, so only the one chosen below shows, whatever the
            // previous open displayed.
            Right.gameObject.SetActive(false);
            Wrong.gameObject.SetActive(false);
            mData = uiData as UIResultTipData ?? new UIResultTipData();
            GameObject curImg;
            if (mData.isRight)
            {
                curImg = Right.gameObject;
            }
            else
            {
                curImg = Wrong.gameObject;
            }
            curImg.SetActive(true);
            // Regex.Unescape turns escape sequences in the stored label, such as a literal \n,
            // into real characters before display.
            curImg.transform.Find("Bg/Label").GetComponent<TextMeshProUGUI>().text = Regex.Unescape(mData.label);
            if(mData.autoHideTime == -1)
            {
                var btn = curImg.GetComponent<Button>();
                // Clearing the old listeners first keeps a reopened tip from running SetHide, and
                // with it the callback, once for every earlier open.
                btn.onClick.RemoveAllListeners();
                btn.onClick.AddListener(() => {
                    SetHide();
                });
            }
            else
            {
                ActionKit.Delay(mData.autoHideTime, () =>
                {
                    SetHide();
                }).Start(this);
            }
        }
        public void SetHide()
        {
            // The callback runs before Hide, while the panel is still shown.
            mData.callback?.Invoke();
            Hide();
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
			Right = null;
			Wrong = null;
			
			mData = null;
		}
		
		public UIResultTipData Data
		{
			get
			{
				return mData;
			}
		}

        private UIResultTipData mData
        {
            get
            {
                return mPrivateData ?? (mPrivateData = new UIResultTipData());
            }
            set
            {
                mUIData = value;
                mPrivateData = value;
            }
        }
    }
}
