/*
 * Shows a short text hint with an optional icon and voice clip. It fades the background image and
 * label in over half a second and, when a time is given, fades them out again after that time. It
 * hides on a module quit or, while shown, on an operation step change, and it stops the voice when
 * hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

namespace QFramework.Example
{
	public class UIHintData : UIPanelData
	{
		public string txt;

		public string audio;

		public bool isShowIcon = true;

		/// <summary>
		/// A value of -1 means the hint stays until it is hidden; any other value is the delay in
		/// seconds before it fades out.
		/// </summary>
		public float time = -1;
	}
	public class UIHint : UIPanel
	{
		ResLoader loader;
		IAction curAction;
		public const string Name = "UIHint";

		[SerializeField]
		public Image ItemPrefab;

		[SerializeField]
		public TextMeshProUGUI Label;

		[SerializeField]
		public Image Icon;

		private UIHintData mPrivateData = null;

		protected override void OnInit(IUIData uiData = null)
		{
			mData = uiData as UIHintData ?? new UIHintData();
			SetItem(0);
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
			TypeEventSystem.Global.Register<OperationController.StepStatusOnChange>((arg) => OnStepChanged(arg)).UnRegisterWhenDisabled(gameObject);
			mData = uiData as UIHintData ?? new UIHintData();

			// Cancels a pending fade-out from a previous open so that it cannot fade this new
			// hint.
			curAction?.Deinit();
			curAction = null;
			Icon.gameObject.SetActive(mData.isShowIcon);
			Label.text = mData.txt;
			SetItem(1);
			if (mData.time != -1)
			{
				curAction = ActionKit.Delay(mData.time, () => {
					SetItem(0);
				});
				curAction.Start(this);
			}

            if (!string.IsNullOrEmpty(mData.audio))
            {
				var path = Global.audioPath + mData.audio;
				// The previous loader is recycled before a new one is allocated, so only the
				// latest clip loads; a failed load plays nothing.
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
		}

		public void SetItem(float alph)
		{
			ItemPrefab.DOFade(alph, 0.5f);
			Label.DOFade(alph, 0.5f);
			// The icon shows only at full opacity, so SetItem(0) hides it at once while SetItem(1)
			// shows it only if isShowIcon is set.
			Icon.gameObject.SetActive(alph == 1 && mData.isShowIcon);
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
			SetItem(0);
			loader?.Recycle2Cache();
			loader = null;
		}

		protected override void ClearUIComponents()
		{
			ItemPrefab = null;
			Label = null;
			Icon = null;
			
			mData = null;
		}
		
		public UIHintData Data
		{
			get
			{
				return mData;
			}
		}

		UIHintData mData
		{
			get
			{
				return mPrivateData ?? (mPrivateData = new UIHintData());
			}
			set
			{
				mUIData = value;
				mPrivateData = value;
			}
		}
	}
}
