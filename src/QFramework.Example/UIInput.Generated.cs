/*
 * Builds a form of labeled numeric inputs and action buttons from UIInputData each time the panel
 * opens. When editing ends, each input parses its text to a float and stores it in VarController
 * under the item's var key. An answer-checking button compares those stored values with the
 * expected answers. A correct check adds the right score and hides the panel. A wrong one adds the
 * wrong score, counts the attempt and pops a UIResultTip, until the count reaches the button's
 * wrongCount and the panel simply hides. OnHide sends the data's finishedEvent when one is set.
 */
using UnityEngine;
using UnityEngine.UI;
using QFramework;
using TMPro;




using UnityEngine.Events;
using XMLTool;

namespace QFramework.Example
{
    public class UIInput : UIPanel
    {
        public const string Name = "UIInput";
        
        [SerializeField]
	public TextMeshProUGUI Title;
	[SerializeField]
	public RectTransform InputContent;
	[SerializeField]
	public RectTransform BtnContent;
	[SerializeField]
	public RectTransform InputItem;
	[SerializeField]
	public Button BtnItem;

       /// <summary>
       /// Counts wrong answers since the last open. All answer-checking buttons on the panel share
       /// this one counter, and OnOpen resets it to zero.
       /// </summary>
       private int curCount=0;
        private UIInputData mPrivateData = null;

        protected override void OnInit(IUIData uiData = null)
        {
            
        }
        protected override void OnOpen(IUIData uiData = null)
        {
            // A missing or differently typed argument falls back to an empty UIInputData. The
            // setter also copies the value into the base mUIData.
            mData = uiData as UIInputData ?? new UIInputData();
            curCount = 0;
            Title.text = mData.title;

            // Rows are instantiated from templates on every open, so rows left from the previous
            // open must be removed first.
            InputContent.RemoveAllChildren();
            BtnContent.RemoveAllChildren();

            foreach (var item in mData.inputs)
            {
                var g = Instantiate(InputItem.gameObject, InputContent);
                g.transform.Find("Name").GetComponent<TextMeshProUGUI>().text = item.name;
                g.transform.Find("Input").GetComponent<TMP_InputField>().onEndEdit.AddListener((value) =>
                {
                    // Text that is empty or does not parse leaves result at 0, so the variable is
                    // overwritten with 0 rather than left unchanged.
                    float result = 0;
                    float.TryParse(value, out result);
                    // Each foreach iteration captures its own item, so every field writes to its
                    // own var key.
                    VarController.Instance.Set(item.var, result);
                });
            }
            foreach(var item in mData.btns)
            {
                var g = Instantiate(BtnItem.gameObject, BtnContent);
                g.transform.Find("Label").GetComponent<TextMeshProUGUI>().text = item.name;
                g.name = item.name;
                g.GetComponent<Button>().onClick.AddListener(() =>
                {
                    // Buttons without checkAnswer skip scoring entirely and act as plain
                    // close-and-notify buttons.
                    if (item.checkAnswer)
                    {
                        if (Check())
                        {
                            if (!string.IsNullOrEmpty(item.scoreStepName))
                            {
                                ScoreController.Instance.Add(item.scoreStepName, item.rightScore);
                            }                         
                            Hide();
                        }
                        else
                        {
                            // With wrongCount 2, the first two wrong answers each add wrongScore
                            // and show a tip, raising curCount to 1 and then 2. The third wrong
                            // answer hides the panel with no score and no tip. With wrongCount 0,
                            // the first wrong answer closes the panel at once.
                            if (curCount >= item.wrongCount)
                            {
                                Hide();
                                return;
                            }

                            if (!string.IsNullOrEmpty(item.scoreStepName))
                            {
                                ScoreController.Instance.Add(item.scoreStepName, item.wrongScore);
                            }
                            curCount++;
                            UIResultTipData tip = new UIResultTipData();
                            tip.label = item.wrongLabel;
                            tip.isRight = false;
                            // The wrongEvent is not sent here; it is handed to the tip as its
                            // callback, so UIResultTip decides when it fires.
                            tip.callback = () =>
                            {
                                if (!string.IsNullOrEmpty(item.wrongEvent))
                                {
                                    StringEventSystem.Global.Send(item.wrongEvent);
                                }
                            };
                            tip.autoHideTime = item.autoHide;
                            // The tip opens at PopUI level above this panel. Its open action is
                            // started with this panel as owner.
                            UIKit.OpenPanelAsync<UIResultTip>(UILevel.PopUI, tip).ToAction().Start(this);
                        }
                    }
                    else
                    {
                        // The panel hides before clickEvent is sent, and the event name is read
                        // from the captured item, not from mData.
                        Hide();
                        if (!string.IsNullOrEmpty(item.clickEvent))
                        {
                            StringEventSystem.Global.Send(item.clickEvent);
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Returns true only if, for every input, the string form of the value stored under its var
        /// equals the answer text exactly. An empty inputs list returns true. An answer written as
        /// 2.50 never matches a value whose string form is 2.5.
        /// </summary>
        public bool Check()
        {
            foreach(var item in mData.inputs)
            {
                if (VarController.Instance.Get(item.var).ToString() != item.answer)
                {
                    return false;
                }
            }
            return true;
        }
        protected override void OnShow()
        {
        }
        protected override void OnHide()
        {
            if (!string.IsNullOrEmpty(mData.finishedEvent))
            {
                StringEventSystem.Global.Send(mData.finishedEvent);
            }
            // Clearing mData does not make Data return null afterwards, because the getter
            // recreates an empty UIInputData on the next read.
            mData = null;
        }
        protected override void OnClose()
        {
        }

        protected override void ClearUIComponents()
	{
		Title = null;
		InputContent = null;
		BtnContent = null;
		InputItem = null;
		BtnItem = null;
		
            mData = null;
        }
        
        public UIInputData Data { get { return mData;} }

        /// <summary>
        /// The getter lazily creates data, so callers never see null. The setter keeps the base
        /// class's mUIData and the private field pointing at the same object.
        /// </summary>
        UIInputData mData
        {
            get { return mPrivateData ??= new UIInputData(); }
            set
            {
                mUIData = value;
                mPrivateData = value;
            }
        }

    }
}
