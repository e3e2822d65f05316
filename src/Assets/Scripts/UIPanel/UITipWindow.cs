/*
 * Shows a message window with text, an optional voice and buttons whose actions come from the
 * caller. Each ItemData pairs a label with a callback; a click runs the callback and then hides
 * the window. OnOpen rebuilds the window, hooks step-change hiding until the object is disabled
 * and brings the window to the front. Hiding stops the voice, and closing releases the loader if
 * one was made.
 */
using System.Collections.Generic;
using QFramework.Example;
using QFramework;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

namespace QFramework.Example
{
	public class UITipWindowData : UIPanelData
	{
		public class ItemData
		{
			public string txt;
			/// <summary>
			/// Optional; with a null action, a click still hides the window.
			/// </summary>
			public System.Action OnClick;
		}

		public string txt;
		public string audio;
		public List<ItemData> btns = new List<ItemData>();
	}

	public class UITipWindow : UIPanel
	{
		private ResLoader loader;
		public const string Name = "UITipWindow";

		[SerializeField]
		public TextMeshProUGUI Label;
		[SerializeField]
		public RectTransform BtnContent;
		[SerializeField]
		public Button BtnPrefab;
		private UITipWindowData mPrivateData = null;

		protected override void OnInit(IUIData uiData = null)
		{
			mData = uiData as UITipWindowData ?? new UITipWindowData();
			TypeEventSystem.Global.Register<OnModuleQuit>((arg) => { Hide(); }).UnRegisterWhenGameObjectDestroyed(gameObject);
		}

		void OnStepChanged(OperationController.StepStatusOnChange change)
		{
			Hide();
		}

		protected override void OnOpen(IUIData uiData = null)
		{
			TypeEventSystem.Global.Register<OperationController.StepStatusOnChange>(OnStepChanged).UnRegisterWhenDisabled(gameObject);

			mData = uiData as UITipWindowData ?? new UITipWindowData();
			Label.text = mData.txt;
			BtnContent.RemoveAllChildren();
			if (mData != null)
			{
				foreach (UITipWindowData.ItemData item in mData.btns)
				{
					GameObject btn = Instantiate(BtnPrefab.gameObject, BtnContent);
					btn.transform.Find("Label").GetComponent<TextMeshProUGUI>().text = item.txt;
					btn.name = item.txt;
					btn.GetComponent<Button>().onClick.AddListener(() =>
					{
						// The callback runs before Hide, so it sees the window still open.
						item.OnClick?.Invoke();
						Hide();
					});
				}
			}

			if (!string.IsNullOrEmpty(mData.audio))
			{
				string path = Global.audioPath + mData.audio;
				// The loader only exists after an open that had audio, hence the null-safe recycle
				// before allocating a new one.
				loader?.Recycle2Cache();
				loader = ResLoader.Allocate();
				loader.Add2Load(LocalAudioResUtil.ToLocalAudioResName(path), (success, res) =>
				{
					if (success)
					{
						AudioKit.PlayVoice(res.Asset.As<AudioClip>());
					}
				});
				loader.LoadAsync();
			}
			// Moves the window to the end of its siblings so it renders above them.
			transform.SetAsLastSibling();
		}

		protected override void OnShow()
		{
		}

		protected override void OnHide()
		{
			AudioKit.StopVoice();
		}

		protected override void OnClose()
		{
			// Null when no open has had audio.
			if (loader != null)
			{
				loader.Recycle2Cache();
			}
		}
		protected override void ClearUIComponents()
		{
			Label = null;
			BtnContent = null;
			BtnPrefab = null;
			mData = null;
		}

		public UITipWindowData Data
		{
			get
			{
				return mData;
			}
		}

		private UITipWindowData mData
		{
			get
			{
				return mPrivateData ?? (mPrivateData = new UITipWindowData());
			}
			set
			{
				mUIData = value;
				mPrivateData = value;
			}
		}
	}
}
