/*
 * Shows a timed progress tip: a sprite sequence plays on Img over the configured time while a list
 * of numbers tweens from start to end values and is printed into a label every frame. OnOpen
 * starts one int tween for the frame index and one float tween per value. Update reads the live
 * values into the label text, and OnHide kills all tweens. When the frame tween completes, it
 * calls Stop.
 */
using System.Collections.Generic;
using QFramework.Example;
using QFramework;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;


namespace QFramework.Example
{
	public class UITimeTipData : UIPanelData
	{
		/// <summary>
		/// One animated number; curValue is the live value written by its tween and read by Update.
		/// </summary>
		public class ValueItem
		{
			public float curValue;
			public float startValue;
			public float endValue;

			public ValueItem(float startValue, float endValue)
			{
				// Starts at startValue, so the label shows the starting number before the first
				// tween step.
				this.curValue = startValue;
				this.startValue = startValue;
				this.endValue = endValue;
			}
		}

		public float time;
		public string label;
		public List<ValueItem> values = new List<ValueItem>();
		public string finishedEvent;
		public bool needClick;
		public bool reverse;
		public string format;
	}

	public partial class UITimeTip : UIPanel
	{
		public List<Sprite> sprites;

		public const string Name = "UITimeTip";

		[SerializeField]
		public Button Bg;
		[SerializeField]
		public Image Img;
		[SerializeField]
		public TextMeshProUGUI Label;

		private UITimeTipData mPrivateData = null;

		protected override void OnInit(IUIData uiData = null)
		{
			mData = uiData as UITimeTipData ?? new UITimeTipData();
			TypeEventSystem.Global.Register<OnModuleQuit>((arg) => { Hide(); }).UnRegisterWhenGameObjectDestroyed(gameObject);
		}

		bool isRun = false;
		private void Update()
		{
			if (isRun)
			{
				object[] objs = new object[mData.values.Count];
				for (int i = 0; i < mData.values.Count; i++)
				{
					// format is applied to each value on its own, so "{0:F1}" turns 3.456 into
					// "3.5" before it goes into label.
					if (!string.IsNullOrEmpty(mData.format))
					{
						objs[i] = string.Format(mData.format, mData.values[i].curValue);
					}
					else
					{
						objs[i] = mData.values[i].curValue;
					}
				}
				// label uses positional slots in value order; with label "{0} / {1}" and values 2
				// and 10 the text reads "2 / 10".
				Label.text = string.Format(mData.label, objs);
			}
		}

		TweenerCore<int, int, NoOptions> imgTwen;
		int index;
		List<TweenerCore<float, float, FloatOptions>> dotwens = new List<TweenerCore<float, float, FloatOptions>>();

		protected override void OnOpen(IUIData uiData = null)
		{
			mData = uiData as UITimeTipData ?? new UITimeTipData();
			index = 0;
			isRun = true;

			// Forward plays frames 0 to Count-1; reverse swaps the ends, so with 5 sprites it runs
			// from 4 down to 0. sprites must not be empty.
			int end = sprites.Count - 1;
			if (mData.reverse)
			{
				index = sprites.Count - 1;
				end = 0;
			}
			// Each change of the index swaps the sprite and resizes Img to that sprite's native
			// size; Ease.Linear spreads the frames evenly over the time.
			imgTwen = DOTween.To(() => index, (v) =>
				{
					index = v;
					Img.sprite = sprites[index];
					Img.SetNativeSize();
				}, end, mData.time).SetEase(Ease.Linear);
			imgTwen.onComplete = Stop;

			foreach (UITimeTipData.ValueItem item in mData.values)
			{
				// Every value tween uses mData.time, so the numbers finish together with the frame
				// tween.
				dotwens.Add(DOTween.To(() => item.curValue, x => item.curValue = x, item.endValue, mData.time));
			};
		}

		protected override void OnShow()
		{
		}

		protected override void OnHide()
		{
			foreach (TweenerCore<float, float, FloatOptions> item in dotwens)
			{
				item.Kill();
			}
			// Cleared so a later open starts with only its own tweens in the list.
			dotwens.Clear();

			if (imgTwen != null)
			{
				imgTwen.Kill();
				imgTwen = null;
			}
		}

		protected override void OnClose()
		{
		}
		protected override void ClearUIComponents()
		{
			Bg = null;
			Img = null;
			Label = null;
			mData = null;
		}

		public UITimeTipData Data
		{
			get
			{
				return mData;
			}
		}

		private UITimeTipData mData
		{
			get
			{
				return mPrivateData ?? (mPrivateData = new UITimeTipData());
			}
			set
			{
				mUIData = value;
				mPrivateData = value;
			}
		}
	}
}
