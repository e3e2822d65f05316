/*
 * Shows a modal text tip from a UITextTipData: a title, body text, a dimming mask with
 * configurable alpha, one button per label and an optional voice clip. OnInit allocates the loader
 * used for the voice and subscribes the panel to hide when a module quits. OnOpen refills the
 * widgets and rebuilds the buttons on each open. A button click, a step change or a module quit
 * hides the panel, and hiding stops the voice.
 */
using System.Text.RegularExpressions;
using QFramework.Example;
using QFramework;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

namespace QFramework.Example
{
	public class UITextTip : UIPanel
	{
		private ResLoader loader;
		public const string Name = "UITextTip";

		[SerializeField]
		public Image Mask;
		[SerializeField]
		public TextMeshProUGUI Title;
		[SerializeField]
		public TextMeshProUGUI Des;
		[SerializeField]
		public RectTransform BtnContent;
		[SerializeField]
		public Button Btn;
		private UITextTipData mPrivateData = null;

		protected override void OnInit(IUIData uiData = null)
		{
			mData = uiData as UITextTipData ?? new UITextTipData();
			loader = ResLoader.Allocate();
			TypeEventSystem.Global.Register<OnModuleQuit>((arg) => { Hide(); }).UnRegisterWhenGameObjectDestroyed(gameObject);
		}

		void OnStepChanged(OperationController.StepStatusOnChange change)
        {
			Hide();
		}

		protected override void OnOpen(IUIData uiData = null)
		{
			// Registered on each open and dropped when the object is disabled, so a hidden tip
			// does not react to step changes.
			TypeEventSystem.Global.Register<OperationController.StepStatusOnChange>(OnStepChanged).UnRegisterWhenDisabled(gameObject);

			mData = uiData as UITextTipData ?? new UITextTipData();
			// The pattern matches a literal backslash followed by n, so data text "Line1\nLine2"
			// becomes two lines; text must not be null.
			Des.text = Regex.Replace(mData.text, "\\\\n", "\n");
			// Old buttons are cleared first, so reopening with a different list does not stack
			// them.
			BtnContent.RemoveAllChildren();
			if (mData.btns != null)
			{
				foreach (string item in mData.btns)
				{
					GameObject btn = Instantiate(Btn.gameObject, BtnContent);
					btn.transform.Find("Label").GetComponent<TextMeshProUGUI>().text = item;
					btn.name = item;
					// Each button only closes the tip; the label carries no other action.
					btn.GetComponent<Button>().onClick.AddListener(() =>
					{
						Hide();
					});
				}
			}

			if (!string.IsNullOrEmpty(mData.audio))
			{
				string path = Global.audioPath + mData.audio;
				// The clip loads asynchronously and only plays if loading succeeds; a missing file
				// plays nothing.
				loader.Add2Load(LocalAudioResUtil.ToLocalAudioResName(path), (success, res) =>
				{
					if (success)
					{
						AudioKit.PlayVoice(res.Asset.As<AudioClip>());
					}
				});
				loader.LoadAsync();
			}
			Title.text = mData.title;
			Color color = Mask.color;
			// Only alpha is replaced, so the mask keeps its tint; alpha 0 makes the mask fully
			// transparent.
			color.a = mData.alpha;
			Mask.color = color;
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
			loader.Recycle2Cache();
		}
		protected override void ClearUIComponents()
		{
			Mask = null;
			Title = null;
			Des = null;
			BtnContent = null;
			Btn = null;
			mData = null;
		}

		public UITextTipData Data
		{
			get
			{
				return mData;
			}
		}

		/// <summary>
		/// The getter lazily creates empty data, so reads never return null; the setter keeps the
		/// base mUIData in step with the typed copy.
		/// </summary>
		private UITextTipData mData
		{
			get
			{
				return mPrivateData ?? (mPrivateData = new UITextTipData());
			}
			set
			{
				mUIData = value;
				mPrivateData = value;
			}
		}
	}
}
