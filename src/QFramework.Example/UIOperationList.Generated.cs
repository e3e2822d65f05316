/*
 * Shows the steps of OperationController's current operation as a tree. A step with substeps
 * becomes a collapsible header plus one button per substep. A step without substeps becomes a
 * single button. Every button is appended to btns and named after its position there, so the btns
 * index is the flat step index used with OperationController in both directions.
 * StepStatusOnChange recolours btns[curIndex], and clicks send StepExecute with that index when
 * the operation allows free stepping. The whole list is rebuilt on open and on every
 * OnOperationChanged.
 */
using UnityEngine;
using UnityEngine.UI;
using QFramework;
using TMPro;
using System.Collections.Generic;




using UnityEngine.Events;

namespace QFramework.Example
{
    public class UIOperationListData : UIPanelData
    {
        public UIOperationListData()
        {
            
        }
    }
    public class UIOperationList : UIPanel
    {
        public const string Name = "UIOperationList";
        
        [SerializeField]
	public RectTransform StepContent;
	[SerializeField]
	public RectTransform Step;
	[SerializeField]
	public Button SubStep;
       /// <summary>
       /// Flat list in creation order. For steps A (substeps a1, a2) followed by B, btns holds A's
       /// header at 0, a1 at 1, a2 at 2 and B at 3.
       /// </summary>
       List<Button> btns = new List<Button>();

        /// <summary>
        /// Cached by Refresh and read later by the click handlers to check freeStep.
        /// </summary>
        private XMLTool.Operation op;

        private UIOperationListData mPrivateData = null;





        protected override void OnInit(IUIData uiData = null)
        {
            mData = uiData as UIOperationListData ?? new UIOperationListData();
    
            // Registered once in OnInit and removed when the GameObject is destroyed. A change of
            // operation rebuilds the whole list.
            TypeEventSystem.Global.Register<OperationController.OnOperationChanged>((arg) =>
            {
                Refresh();

            }).UnRegisterWhenGameObjectDestroyed(gameObject);

            TypeEventSystem.Global.Register<OnModuleQuit>((arg) =>
            {
                Hide();

            }).UnRegisterWhenGameObjectDestroyed(gameObject);



        }

        void OnStepChanged(OperationController.StepStatusOnChange change)
        {
            ResetBtnStatus(change.curIndex, change.status);
        }
        public void ResetBtnStatus(int index, OperationController.StepStatus status)
        {
            // The index must be a valid btns position, and the controller's step numbering must
            // follow the same flat order that Refresh builds.
            var b = btns[index];
            // Only buttons made from the SubStep template have a StepLabel child, so a missing
            // StepLabel marks a group header.
            bool isMainStep = b.transform.Find("StepLabel") == null;
            // The same highlight colour that Refresh compares against to tell whether a header has
            // started.
            Color color = new Color((float)25 / 255, (float)224 / 255, (float)224 / 255);


            if (isMainStep)
            {
                var label = b.transform.Find("Name").GetComponent<TextMeshProUGUI>();
                var arrow = b.transform.Find("Arrow").transform;
                var highIcon = b.transform.Find("HighIcon").GetComponent<Image>();


                switch (status)
                {
                    case OperationController.StepStatus.NoStart:
                        label.color = Color.white;
                        highIcon.color = Color.white;
                        // The arrow is rotated 90 degrees while the step has not started and reset
                        // to zero once it has started or finished.
                        arrow.eulerAngles = new Vector3(0, 0, 90);
                        break;
                    case OperationController.StepStatus.Start:
                    case OperationController.StepStatus.Finished:
                        label.color = color;
                        highIcon.color = color;
                        arrow.eulerAngles = Vector3.zero;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                var sublabel = btns[index].transform.Find("StepLabel").GetComponent<TextMeshProUGUI>();

                switch (status)
                {
                    case OperationController.StepStatus.NoStart:
                        sublabel.color = Color.white;
                        break;
                    case OperationController.StepStatus.Start:
                        sublabel.color = color;
                        // For a substep, the parent is its group's SubContent, so starting the
                        // substep expands the group. For a top-level leaf, the parent is
                        // StepContent.
                        btns[index].transform.parent.gameObject.SetActive(true);
                        break;
                    case OperationController.StepStatus.Finished:
                        // In Exam modules finished substeps stay highlighted; in other modules
                        // they revert to white, leaving only the running step coloured.
                        if (Global.Instance.curModule.type == "Exam")
                        {
                            sublabel.color = color;
                        }
                        else
                        {
                            sublabel.color = Color.white;
                        }
                        break;
                    default:
                        break;
                }
            }






        }
        protected override void OnOpen(IUIData uiData = null)
        {
            
            // This subscription is made on each open and released when the component is disabled,
            // so a hidden list stops recolouring and reopening does not register a second handler.
            UnRegisterExtension.UnRegisterWhenDisabled<UIOperationList>(TypeEventSystem.Global.Register<OperationController.StepStatusOnChange>(OnStepChanged), this);
    
            Refresh();

        }





        public void Refresh()
        {
            // Clearing btns first makes the indices and names start again at 0 and stay in line
            // with the newly built buttons.
            btns.Clear();
            op = OperationController.Instance.operation;
            StepContent.RemoveAllChildren();
            foreach (var item in op.Steps)
            {

                if (item.SubSteps != null && item.SubSteps.Count > 0)
                {
                    var go = Instantiate(Step.gameObject, StepContent);


                    var Title = go.transform.Find("Title");

                    Title.Find("Name").GetComponent<TextMeshProUGUI>().text = item.Name;
                    Image highIcon = Title.Find("HighIcon").GetComponent<Image>();

                    Color color = new Color((float)25 / 255, (float)224 / 255, (float)224 / 255);

                    GameObject subContent = go.transform.Find("SubContent").gameObject;

                    Button btn = Title.GetComponent<Button>();
                    // Groups start collapsed; clicking the header toggles them.
                    subContent.gameObject.SetActive(false);
                    // The name is set before Add, so it equals the button's index in btns.
                    btn.name = btns.Count.ToString();
                    btns.Add(btn);
                    btn.onClick.AddListener(() =>
                    {
                        subContent.SetActive(!subContent.activeSelf);
                        // The header always toggles its group. It sends StepExecute only in
                        // free-step mode and only while its icon is not yet highlighted, meaning
                        // the step has not started. The colour comparison is exact.
                        if (op.freeStep && highIcon.color != color)
                        {
                            // The index is parsed back from the button name assigned during
                            // Refresh.
                            TypeEventSystem.Global.Send<OperationController.StepExecute>(new OperationController.StepExecute() { index = int.Parse(btn.name) });
                        }

                    });

                    for (int i = 0; i < item.SubSteps.Count; i++)
                    {
                        StepItemFactory(subContent.transform, item.SubSteps[i].Name);
                    }
                }
                else
                {
                    StepItemFactory(StepContent, item.Name);
                }



            }
        }



        /// <summary>
        /// Instantiates a SubStep button under content with the given label. It appends the button
        /// to btns and names it after its index, as for headers.
        /// </summary>
        public void StepItemFactory(Transform content, string txt)
        {
            var go = Instantiate(SubStep.gameObject, content.transform);
            go.transform.Find("StepLabel").GetComponent<TextMeshProUGUI>().text = txt;

            Button subBtn = go.GetComponent<Button>();
            subBtn.name = btns.Count.ToString();

            btns.Add(subBtn);
            subBtn.onClick.AddListener(() =>
            {
                if (op.freeStep)
                {
                    // Expands the button's parent group before asking the controller to run this
                    // step.
                    subBtn.transform.parent.gameObject.SetActive(true);
                    TypeEventSystem.Global.Send<OperationController.StepExecute>(new OperationController.StepExecute() { index = int.Parse(subBtn.name) });
                }


            });
        }

        protected override void OnShow()
        {
        }
        protected override void OnClose()
        {
        }

        protected override void ClearUIComponents()
	{
		StepContent = null;
		Step = null;
		SubStep = null;
		
            // Clearing the data also drops the base mUIData through the mData setter.
            mData = null;
        }
        
        public UIOperationListData Data { get { return mData;} }

        UIOperationListData mData
        {
            get { return mPrivateData ??= new UIOperationListData(); }
            set
            {
                mUIData = value;
                mPrivateData = value;
            }
        }

    }
}
