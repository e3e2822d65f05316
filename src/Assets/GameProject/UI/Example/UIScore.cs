/*
 * Lists every recorded score item with totals, and writes a report when Confirm_OnClick runs.
 * OnOpen goes through ScoreController's moduleDict and, inside each module, its scoreDict. It
 * makes one row per score item and adds up both the sum, stored as text, and the earned value.
 * Confirm_OnClick needs both a name and an ID. It then turns off DownLoad, passes the JSON from
 * GetScoreDataJson to AsposeHelper.Writer, and turns DownLoad back on in that call's completion
 * callback.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Newtonsoft.Json;

namespace QFramework.Example
{
    public class UIScoreData : UIPanelData
    {
    }
    public partial class UIScore : UIPanel
    {
		public const string Name = "UIScore";

		[SerializeField]
		public TextMeshProUGUI Title;
		[SerializeField]
		public Button DownLoad;
		[SerializeField]
		public TMP_InputField InputName;
		[SerializeField]
		public TMP_InputField InputId;
		[SerializeField]
		public TextMeshProUGUI Sum;
		[SerializeField]
		public TextMeshProUGUI Score;
		[SerializeField]
		public RectTransform Content;
		[SerializeField]
		public Button Confirm;
		[SerializeField]
		public Image ItemPrefab;

		private UIScoreData mPrivateData;
        public string GetScoreDataJson()
        {
            // The report object is serialized with Json.NET, so its public fields become the JSON
            // keys.
            LabReprotData labData = new LabReprotData
            {
                realname = InputName.text,
                biaobencaiji_1_buzhou_1 = "[1111]",

            };
            return JsonConvert.SerializeObject(labData);
        }
        protected override void OnOpen(IUIData uiData = null)
		{
            // Old rows are removed, so each open rebuilds the list from the current scores.
            Content.RemoveAllChildren();
            float sum = 0, value = 0;
            foreach (var item in MonoSingleton<ScoreController>.Instance.moduleDict)
            {
                foreach (var scoreItem in item.Value.scoreDict)
                {
                    var go = GameObject.Instantiate(ItemPrefab.gameObject, Content);
                    go.transform.Find("Step").GetComponent<TextMeshProUGUI>().text = scoreItem.Value.step;
                    go.transform.Find("Name").GetComponent<TextMeshProUGUI>().text = scoreItem.Value.name;
                    go.transform.Find("Sum").GetComponent<TextMeshProUGUI>().text = scoreItem.Value.sum;
                    go.transform.Find("Score").GetComponent<TextMeshProUGUI>().text = scoreItem.Value.value.ToString();
                    // The sum is text and is parsed here; the earned value is already a number.
                    // Rows with sums "10" and "5" and values 8 and 5 show Sum 15 and Score 13.
                    sum += float.Parse(scoreItem.Value.sum);
                    value += scoreItem.Value.value;
                }
            }
            Score.text = value.ToString();
            Sum.text = sum.ToString();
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
			DownLoad = null;
			InputName = null;
			InputId = null;
			Sum = null;
			Score = null;
            Content = null;
			Confirm = null;
			ItemPrefab = null;
			
			mData = null;
		}
		
		public UIScoreData Data
		{
			get
			{
				return mData;
			}
		}

        private UIScoreData mData
        {
            get
            {
                return mPrivateData ?? (mPrivateData = new UIScoreData());
            }
            set
            {
                mUIData = value;
                mPrivateData = value;
            }
        }

        private void OnModuleQuit(OnModuleQuit arg)
        {
            Hide();
        }

        private void Confirm_OnClick()
        {
            // If either field is empty, a one-button tip window opens and the method returns
            // before any report is written.
            if (string.IsNullOrEmpty(InputName.text) || string.IsNullOrEmpty(InputId.text))
            {
                UITipWindowData tipData = new UITipWindowData();
                tipData.txt = "姓名或者学号为空";
                tipData.btns.Add(new UITipWindowData.ItemData { txt = "确定" });
                UIKit.OpenPanelAsync<UITipWindow>(UILevel.Pop,tipData).ToAction().Start(this);
                return;
            }
            // DownLoad stays off until the writer's callback runs, so it cannot be pressed again
            // while a write is running.
            DownLoad.interactable = false;
            AsposeHelper.Writer(GetScoreDataJson(),()=> { DownLoad.interactable = true; });
        }
    }
}
