/*
 * Shows a selectable list of device cards and checks the player's picks against a comma-separated
 * answer list, adding scores and opening a result panel. OnOpen optionally awards totalScore and
 * splits the answer. It may also shuffle the devices, then builds one card per device found in
 * DeviceController and queues every icon download into one loader, started after the loop. A right
 * pick marks the card, can activate the device object and adds rightScore. Once no answers remain,
 * it opens a success result whose callback sends rightEvent. A wrong pick adds wrongScore and
 * opens a failure result whose callback sends wrongEvent and then locks the card as wrong.
 */
using System.Collections.Generic;
using QFramework.Example;
using QFramework;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using System.Linq;

namespace QFramework.Example
{
	public class UIToolsData : UIPanelData
	{
		public List<string> devices;
		public string answer;
		public string rightLable;
		public string wrongLabel;
		public string rightEvent;
		public string wrongEvent;
		public float rightScore;
		public float wrongScore;
		/// <summary>
		/// Above zero, awarded on every open, before any pick.
		/// </summary>
		public float totalScore;
		public string scoreStepName;
		public bool random;
		public string position;
		public bool SetActive = true;
		/// <summary>
		/// Passed to each result panel as its auto-hide time.
		/// </summary>
		public float autoHideResult = -1;
		public float scrollSpeed = 25;
	}

	public class UITools : UIPanel
	{
		private ResLoader mResLoader;
		public const string Name = "UITools";

		[SerializeField]
		public Image bg;
		[SerializeField]
		public ScrollRect Scroll;
		[SerializeField]
		public RectTransform Content;
		[SerializeField]
		public Button ItemPrefab;

		/// <summary>
		/// Remaining correct names; each right pick removes one, and null means clicks do nothing.
		/// </summary>
		public List<string> answers;

		private UIToolsData mPrivateData = null;

		protected override void OnInit(IUIData uiData = null)
		{
			mData = uiData as UIToolsData ?? new UIToolsData();
			mResLoader = ResLoader.Allocate();
			TypeEventSystem.Global.Register<OnModuleQuit>(OnModuleQuit).UnRegisterWhenGameObjectDestroyed(gameObject);
		}

		void OnStepChanged(OperationController.StepStatusOnChange change)
		{
			Hide();
		}

		protected override void OnOpen(IUIData uiData = null)
		{
			mData = uiData as UIToolsData ?? new UIToolsData();
			TypeEventSystem.Global.Register<OperationController.StepStatusOnChange>(OnStepChanged).UnRegisterWhenDisabled(gameObject);

			//加分
			if (mData.totalScore > 0)
			{
				ScoreController.Instance.Add(mData.scoreStepName, mData.totalScore);
			}

			mData = uiData as UIToolsData ?? new UIToolsData();

			answers = null;
			if (!string.IsNullOrEmpty(mData.answer))
			{
				// Split on commas without trimming, so "Pump,Valve" gives two names but "Pump,
				// Valve" gives " Valve", which matches no card.
				answers = mData.answer.Split(',').ToList();
			}

			Content.RemoveAllChildren();
			// devices must be non-null; shuffling reorders the data's own list.
			if (mData.devices.Count > 0 && mData.random)
			{
				mData.devices.Shuffle();
			}

			Scroll.scrollSensitivity = mData.scrollSpeed;

			foreach (var device in mData.devices)
			{
				// Cards are looked up by device key, but picks are compared against dev.Name.
				XMLTool.Device dev = DeviceController.Instance.GetDevice(device);
				if (dev == null)
				{
					// Unknown devices are logged and skipped, so no card exists for them.
					Debug.LogError(device + ":没有找到对应的Device配置");
					continue;
				}
				GameObject item = Instantiate(ItemPrefab.gameObject, Content);
				item.name = dev.Name;

				item.transform.Find("Name").GetComponent<TextMeshProUGUI>().text = dev.Name;

				Image icon = item.transform.Find("IconBg/Icon").GetComponent<Image>();
				string iconPath = Global.deviceIconsPath + dev.Icon;

				GameObject right = icon.transform.Find("Right").gameObject;
				GameObject wrong = icon.transform.Find("Wrong").gameObject;
				GameObject bg = icon.transform.Find("Selected").gameObject;

				// Only queued here; the sprite is replaced once LoadAsync below finishes this
				// entry successfully.
				mResLoader.Add2Load(NetImageResUtil.ToNetImageResName(iconPath), (success, res) =>
				{
					if (success)
					{
						icon.sprite = (res.Asset as Texture2D).GetSprite();
					}
				});

				item.GetComponent<Button>().onClick.AddListener(() =>
				{
					if (answers != null)
					{
						// With answer "A,B", clicking A leaves ["B"] and opens nothing; clicking B
						// then empties the list and opens the success result.
						if (answers.Contains(dev.Name))
						{
							SetSelected(item, true);
							if (mData.SetActive)
							{
								DeviceController.Instance.GetDeviceObj(device).SetActive(true);
							}
							ScoreController.Instance.Add(mData.scoreStepName, mData.rightScore);
							answers.Remove(dev.Name);
							if (answers.Count <= 0)
							{
								UIResultTipData data = new UIResultTipData();
								data.label = mData.rightLable;
								data.isRight = true;
								data.callback = () =>
								{
									if (!string.IsNullOrEmpty(mData.rightEvent))
									{
										StringEventSystem.Global.Send(mData.rightEvent);
									}
								};
								data.autoHideTime = mData.autoHideResult;

								// Started globally, so this action is not tied to this panel's
								// lifetime.
								UIKit.OpenPanelAsync<UIResultTip>(UILevel.PopUI, data).ToAction().StartGlobal();
							}
						}
						else
						{
							//减分
							ScoreController.Instance.Add(mData.scoreStepName, mData.wrongScore);

							UIResultTipData data = new UIResultTipData();
							data.label = mData.wrongLabel;
							data.isRight = false;
							data.callback = () =>
							{
								if (!string.IsNullOrEmpty(mData.wrongEvent))
								{
									StringEventSystem.Global.Send(mData.wrongEvent);
								}
								// Runs when the result panel calls back; SetSelected removes the
								// card's listeners, so a wrong card cannot be picked again.
								SetSelected(item, false);
							};
							data.autoHideTime = mData.autoHideResult;

							// Started with this panel as owner, unlike the global start used for
							// the success result.
							UIKit.OpenPanelAsync<UIResultTip>(UILevel.PopUI, data).ToAction().Start(this);
						}
					}
				});
			}

			// One call starts every icon load queued in the loop.
			mResLoader.LoadAsync();

			Scroll.verticalNormalizedPosition = 1;
			switch (mData.position)
			{
				case "left":
					bg.rectTransform.anchorMin = new Vector2(0, 0.5f);
					bg.rectTransform.anchorMax = new Vector2(0, 0.5f);
					bg.rectTransform.anchoredPosition = Vector2.zero;
					bg.rectTransform.pivot = new Vector2(0, 0.5f);
					break;
				case "right":
				default:
					bg.rectTransform.anchorMin = new Vector2(1, 0.5f);
					bg.rectTransform.anchorMax = new Vector2(1, 0.5f);
					bg.rectTransform.anchoredPosition = Vector2.zero;
					bg.rectTransform.pivot = new Vector2(1, 0.5f);
					break;
			}
		}

		/// <summary>
		/// Marks a card as chosen: shows Selected and either Right or Wrong, dims the icon to 0.2
		/// alpha and removes all click listeners so the card cannot be picked twice.
		/// </summary>
		public void SetSelected(GameObject item, bool isRight)
		{
			Transform icon = item.transform.Find("IconBg/Icon");
			GameObject right = icon.Find("Right").gameObject;
			GameObject wrong = icon.Find("Wrong").gameObject;
			GameObject bg = icon.Find("Selected").gameObject;
			bg.SetActive(true);
			if (isRight)
			{
				right.SetActive(true);
				wrong.SetActive(false);
			}
			else
			{
				right.SetActive(false);
				wrong.SetActive(true);
			}
			icon.GetComponent<Image>().color = new Color(1, 1, 1, 0.2f);
			item.GetComponent<Button>().onClick.RemoveAllListeners();
		}

		protected override void OnShow()
		{
		}

		protected override void OnHide()
		{
		}

		protected override void OnClose()
		{
			mResLoader.Recycle2Cache();
		}

		/// <summary>
		/// Registered in OnInit for the object's lifetime; hides the list when a module quits.
		/// </summary>
		public void OnModuleQuit(OnModuleQuit arg)
		{
			Hide();
		}

		protected override void ClearUIComponents()
		{
			bg = null;
			Scroll = null;
			Content = null;
			ItemPrefab = null;
			mData = null;
		}

		public UIToolsData Data
		{
			get
			{
				return mData;
			}
		}

		private UIToolsData mData
		{
			get
			{
				return mPrivateData ?? (mPrivateData = new UIToolsData());
			}
			set
			{
				mUIData = value;
				mPrivateData = value;
			}
		}
	}
}
