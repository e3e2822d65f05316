/*
 * A two-tab instruction panel. Training shows the current module's description text, and Operation
 * shows an image. The first press of the confirm button switches to the Operation tab; a later
 * press hides the panel and records the NoToggle state. Once that flag is recorded, OnShow hides
 * the panel immediately unless its data has isRightTop set. The panel also hides on OnModuleQuit,
 * and 0.1 s after hiding it broadcasts a string event made from the class name plus "Hide".
 */
using UnityEngine;
using UnityEngine.UI;
using QFramework;
using TMPro;




using UnityEngine.Events;

namespace QFramework.Example
{
    public class UIInstructionData : UIPanelData
    {
        /// <summary>
        /// When true, NoToggle is hidden and the auto-hide in OnShow is disabled.
        /// </summary>
        public bool isRightTop = false;
        public UIInstructionData()
        {
            
        }
    }
    public class UIInstruction : UIPanel
    {
        public const string Name = "UIInstruction";
        [SerializeField]
        public Toggle Training;
        [SerializeField]
        public Toggle Operation;
        [SerializeField]
        public RectTransform TrainContent;
        [SerializeField]
        public TextMeshProUGUI ContentText;
        [SerializeField]
        public Image OperationContent;
        [SerializeField]
        public Button ConfirmBtn;
        [SerializeField]
        public Toggle NoToggle;

        /// <summary>
        /// Set only by the second confirm press and never reset in OnOpen, so the user's choice
        /// carries over to later opens.
        /// </summary>
        private bool isNo = false;
        /// <summary>
        /// Never reset after the first confirm, so on later opens a single press hides the panel.
        /// </summary>
        private bool isOperation = false;
        private UIInstructionData mPrivateData = null;

        protected override void OnInit(IUIData uiData = null)
        {
            // Registered once per panel instance in OnInit, and removed when the GameObject is
            // destroyed.
            TypeEventSystem.Global.Register<OnModuleQuit>((arg) =>
            {
                Hide();
            }).UnRegisterWhenGameObjectDestroyed(gameObject);
            mData = uiData as UIInstructionData ?? new UIInstructionData();

            Training.onValueChanged.AddListener((isOn) =>
            {
                if (isOn)
                {
                    // The active tab's label is drawn at full opacity and the inactive one at
                    // half. Each toggle also shows or hides its own content.
                    Training.transform.Find("Label").GetComponent<TextMeshProUGUI>().color = new Color(1,1,1,1);
                }
                else
                {
                    Training.transform.Find("Label").GetComponent<TextMeshProUGUI>().color = new Color(1, 1, 1, 0.5f);
                }
                TrainContent.gameObject.SetActive(isOn);
            });
            Operation.onValueChanged.AddListener((isOn) =>
            {
                if (isOn)
                {
                    Operation.transform.Find("Label").GetComponent<TextMeshProUGUI>().color = new Color(1, 1, 1, 1);
                }
                else
                {
                    Operation.transform.Find("Label").GetComponent<TextMeshProUGUI>().color = new Color(1, 1, 1, 0.5f);
                }
                OperationContent.gameObject.SetActive(isOn);
            });


            ConfirmBtn.onClick.AddListener(() =>
            {
                if (!isOperation)
                {
                    // Setting isOn raises onValueChanged, which runs the listener above and shows
                    // OperationContent.
                    Operation.isOn = true;
                    isOperation = true;
                }
                else
                {
                    Hide();
                    // NoToggle is read after Hide, and only on this path, so the flag reflects the
                    // toggle state at the moment the user confirms.
                    isNo = NoToggle.isOn;
                }

            });
        }
        protected override void OnOpen(IUIData uiData = null)
        {
            mData = uiData as UIInstructionData ?? new UIInstructionData();

            // Shows a fixed placeholder message when the current module has no Descript text.
            if(string.IsNullOrEmpty(Global.Instance.curModule.Descript))
            {
                ContentText.text = "没有Descript相关配置";
            }
            else
            {
                ContentText.text = Global.Instance.curModule.Descript;
            }

            NoToggle.gameObject.SetActive(mData != null && mData.isRightTop == false);
        }
        protected override void OnShow()
        {
            // For example, if the user ticks NoToggle and confirms, the next show with isRightTop
            // false hides the panel at once. A show whose data has isRightTop true stays visible.
            if (isNo && mData != null && mData.isRightTop == false)
            {
                Hide();
            }


        }
        protected override void OnHide()
        {
            mData = null;

            // StartGlobal runs the delay independently of this now-hidden panel, and it sends the
            // event "UIInstructionHide".
            ActionKit.Delay(0.1f, () => {
                StringEventSystem.Global.Send(this.GetType().Name + "Hide");
            }).StartGlobal();

        }
        protected override void OnClose()
        {
        }

        protected override void ClearUIComponents()
        {
            Training = null;
            Operation = null;
            TrainContent = null;
            ContentText = null;
            OperationContent = null;
            ConfirmBtn = null;
            NoToggle = null;
            
            mData = null;
        }

        public UIInstructionData Data { get { return mData; } }

        UIInstructionData mData
        {
            get { return mPrivateData ??= new UIInstructionData(); }
            set
            {
                mUIData = value;
                mPrivateData = value;
            }
        }

    }
}
