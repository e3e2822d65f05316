/*
 * Shows a text question with toggle options and answer buttons. Pressing any button can reveal the
 * answers, score the selection and close the panel. OnOpen makes one toggle per option and puts
 * them in the ToggleGroup only for single choice. Each button's handler first colors the correct
 * labels green when showAnswer is set. Then, if scoreName is set, it calls Check and adds the
 * scaled score to ScoreController, with rightScore taking precedence over errorScore. Last, it
 * closes at once or after waitCloseTime, sending finishedEvent if one is set.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace QFramework.Example
{
    public class UITextQuestionData : UIPanelData
    {
        public string title;
        public List<string> options = new List<string>();
        public List<string> answers = new List<string>();
        public bool showAnswer;
        public List<string> btns = new List<string>();
        /// <summary>
        /// Points for a fully right answer. Each correct pick is worth rightScore divided by the
        /// number of answers.
        /// </summary>
        public float rightScore;
        public float errorScore;
        /// <summary>
        /// Numeric format string used to round the computed score before it is parsed back into a
        /// float.
        /// </summary>
        public string format;
        public string finishedEvent;
        /// <summary>
        /// 0根据答案数量自动判断（一个答案为单选）
        /// 1代表单选
        /// 2代表多选
        /// </summary>
        public int OptionType;
        /// <summary>
        /// Seconds to wait after a button press before closing; -1 closes at once.
        /// </summary>
        public float waitCloseTime=-1;
        public string scoreName = string.Empty;
        /// <summary>
        /// 为true时答案必须全部选对才得分，扣分时有一处错即按全部扣分
        /// </summary>
        public bool absolutely = true;
    }
    public class UITextQuestion : UIPanel
    {
		public const string Name = "UITextQuestion";

		[SerializeField]
		public TextMeshProUGUI Title;
		[SerializeField]
		public ToggleGroup OptionContent;
		[SerializeField]
		public RectTransform BtnContent;
		[SerializeField]
		public Button BtnPrefab;
		[SerializeField]
		public Toggle OptionPrefab;

		private UITextQuestionData mPrivateData;

        protected override void OnInit(IUIData uiData = null)
		{
			mData = uiData as UITextQuestionData ?? new UITextQuestionData();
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
			mData = uiData as UITextQuestionData ?? new UITextQuestionData();
			Title.text = mData.title;
			OptionContent.transform.RemoveAllChildren();
			for (int i = 0; i < mData.options.Count; i++)
			{
				var text = mData.options[i];
				GameObject item = GameObject.Instantiate(OptionPrefab.gameObject, OptionContent.transform);
                item.transform.Find("Label").GetComponent<TextMeshProUGUI>().text = text;
                // Answers are matched against these one-based names, so an answer of "2" means the
                // second option.
                item.name = (i + 1).ToString();
				bool isSingle = false;
                switch (mData.OptionType)
				{
                    case 0:
						// Type 0 gives single choice only when exactly one answer is listed. Any
						// OptionType value other than 0, 1 or 2 leaves isSingle false.
						isSingle = (mData.answers.Count == 1);
						break;
					case 1:
						isSingle = true;
						break;
					case 2:
						isSingle = false;
						break;
				}
				if (isSingle)
				{
                    // Joining the ToggleGroup makes the toggles exclude each other;
                    // multiple-choice toggles stay independent.
                    item.GetComponent<Toggle>().group = OptionContent.GetComponent<ToggleGroup>();
                }
			}
			BtnContent.RemoveAllChildren();
			foreach (var text in mData.btns)
			{
				GameObject item = GameObject.Instantiate(BtnPrefab.gameObject, BtnContent);
				item.name = text;
				item.transform.Find("Label").GetComponent<TextMeshProUGUI>().text = text;
				item.GetComponent<Button>().onClick.AddListener(() =>
				{
                    if (mData.showAnswer)
                    {
                        for (int i = 0; i < OptionContent.transform.childCount; i++)
                        {
                            var t = OptionContent.transform.GetChild(i);
                            if (mData.answers.Contains(t.name))
                            {
                                t.Find("Label").GetComponent<TextMeshProUGUI>().color = Color.green;
                            }
                        }
                    }
					if (!string.IsNullOrEmpty(mData.scoreName))
					{
						// errorScore is used only when rightScore is 0.
						if (mData.rightScore != 0)
						{
							Check(true, (count) =>
							{
								if (count > 0)
								{
									// Example: rightScore 6, three answers, two correct picks and
									// absolutely false give 6 / 3 * 2 = 4. With format "F1" that
									// becomes "4.0", and 4 is added.
									float temp = (mData.rightScore / mData.answers.Count) * count;
									string str = temp.ToString(mData.format);
									MonoSingleton<ScoreController>.Instance.Add(mData.scoreName,float.Parse(str));
								}
							});
						}
						else if(mData.errorScore !=0)
						{
							Check(false, (count) =>
							{
								if (count > 0)
								{
									// The result keeps errorScore's sign. For example, errorScore
									// -4 with two answers and one mistake adds -2.
									float temp = (mData.errorScore / mData.answers.Count) * count;
									string str = temp.ToString(mData.format);
                                    MonoSingleton<ScoreController>.Instance.Add(mData.scoreName, float.Parse(str));
                                }
                            });
                        }
					}

                    if (mData.waitCloseTime!=-1)
					{
                        ActionKit.Delay(mData.waitCloseTime, () =>
                        {
                            HideSelf();
                        }).Start(this);
					}
					else
					{
                        HideSelf();
                    }
				});
			}
		}

		public void HideSelf()
		{
            // An empty event name sends nothing; the panel still hides.
            if (!string.IsNullOrEmpty(mData.finishedEvent))
                StringEventSystem.Global.Send(mData.finishedEvent);
            Hide();
        }

		/// <summary>
		/// Compares each option toggle's state with the answer list and passes the resulting count
		/// to callback. Right mode counts correct picks; error mode counts mistakes.
		/// </summary>
		public void Check(bool isRight,System.Action<int> callback)
		{
			int count = 0;
			if (isRight)
			{
                // Each selected answer adds one and each selected non-answer takes one away. With
                // answers {1,3}, picking 1, 2 and 3 gives 1.
                for (int i = 0; i < OptionContent.transform.childCount; i++)
                {
					var t = OptionContent.transform.GetChild(i).GetComponent<Toggle>();
					if (mData.answers.Contains(t.name))
					{
						if (t.isOn)
						{
							count++;
						}
					}
					else if (t.isOn)
					{
						count--;
					}
				}
				// With absolutely set, any count other than the full answer count becomes 0. The
				// {1,3} pick above therefore scores nothing.
				if (mData.absolutely && count != mData.answers.Count)
				{
					count = 0;
				}
				callback?.Invoke(count);
            }
			else
			{
				// Each unselected answer and each selected non-answer adds one mistake. With
				// answers {1,3}, picking only 2 gives 3.
				for (int i = 0; i < OptionContent.transform.childCount; i++)
				{
					var t = OptionContent.transform.GetChild(i).GetComponent<Toggle>();
					if (mData.answers.Contains(t.name))
					{
						if (!t.isOn)
						{
							count++;
						}
					}
					else if (t.isOn)
					{
						count++;
					}
				}
				// With absolutely set, any mistake counts as the full answer count, so the whole
				// errorScore applies.
				if (mData.absolutely && count > 0)
				{
					count = mData.answers.Count;
				}
				callback?.Invoke(count);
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
			Title = null;
			OptionContent = null;
			BtnContent = null;
			BtnPrefab = null;
			OptionPrefab = null;
			
			mData = null;
		}
		
		public UITextQuestionData Data
		{
			get
			{
				return mData;
			}
		}

        private UITextQuestionData mData
        {
            get
            {
                // Creates an empty data object on first read, so Data returns an object even after
                // ClearUIComponents sets mData to null.
                return mPrivateData ?? (mPrivateData = new UITextQuestionData());
            }
            set
            {
                mUIData = value;
                mPrivateData = value;
            }
        }
    }
}
