/*
 * Shows a scrollable text window from a UITextWindowData: a title, body text, labelled buttons and
 * an optional voice clip, docked to the left or right edge of its parent. OnInit allocates the
 * loader and subscribes the window to hide when a module quits. OnOpen refills the widgets on each
 * open, resets the scroll to the top and re-anchors the window. The buttons made here get only a
 * label and a GameObject name.
 */
using System.Text.RegularExpressions;
using QFramework.Example;
using QFramework;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using System.Collections.Generic;

namespace QFramework.Example
{
	public class UITextWindowData : UIPanelData
	{
		public string text;
		public string audio;
		public string title;
		public List<string> btns;
		/// <summary>
		/// "left" docks the window left; any other value, null included, docks it right.
		/// </summary>
		public string position;
		public float scrollSpeed = 25;
	}

	public class UITextWindow : UIPanel
	{
		private ResLoader loader;
		public const string Name = "UITextWindow";

		[SerializeField]
		public Image Content;
		[SerializeField]
		public TextMeshProUGUI Title;
		[SerializeField]
		public ScrollRect Scroll;
		[SerializeField]
		public TextMeshProUGUI Des;
		[SerializeField]
		public RectTransform BtnContent;
		[SerializeField]
		public Button Btn;
		private UITextWindowData mPrivateData = null;

		protected override void OnInit(IUIData uiData = null)
		{
			mData = uiData as UITextWindowData ?? new UITextWindowData();
			loader = ResLoader.Allocate();
			TypeEventSystem.Global.Register<OnModuleQuit>((arg) => { Hide(); }).UnRegisterWhenGameObjectDestroyed(gameObject);
		}

		protected override void OnOpen(IUIData uiData = null)
		{
			mData = uiData as UITextWindowData ?? new UITextWindowData();
			// Turns each literal backslash-n pair into a real line break; text must be non-null.
			Des.text = Regex.Replace(mData.text, "\\\\n", "\n");
			BtnContent.RemoveAllChildren();
			if (mData.btns != null)
			{
				foreach (string item in mData.btns)
				{
					GameObject btn = Instantiate(Btn.gameObject, BtnContent);
					btn.transform.Find("Label").GetComponent<TextMeshProUGUI>().text = item;
					btn.name = item;
				}
			}

			if (!string.IsNullOrEmpty(mData.audio))
			{
				string path = Global.audioPath + mData.audio;
				// Releases the previous loader before allocating a fresh one, so each open loads
				// only the current clip.
				loader.Recycle2Cache();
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
			Title.text = mData.title;
			// A normalized position of 1 is the top, so every open starts at the beginning of the
			// text.
			Scroll.verticalNormalizedPosition = 1;
			switch (mData.position)
			{
				case "left":
					// Anchors and pivot at the left-middle point with zero offset put the window's
					// left edge flush with the parent's left edge, vertically centred.
					Content.rectTransform.anchorMin = new Vector2(0, 0.5f);
					Content.rectTransform.anchorMax = new Vector2(0, 0.5f);
					Content.rectTransform.anchoredPosition = Vector2.zero;
					Content.rectTransform.pivot = new Vector2(0, 0.5f);
					break;
				case "right":
				// Right is the fallback, so an unknown or missing position never leaves an earlier
				// anchoring in place.
				default:
					Content.rectTransform.anchorMin = new Vector2(1, 0.5f);
					Content.rectTransform.anchorMax = new Vector2(1, 0.5f);
					Content.rectTransform.anchoredPosition = Vector2.zero;
					Content.rectTransform.pivot = new Vector2(1, 0.5f);
					break;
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
			loader.Recycle2Cache();
		}
		protected override void ClearUIComponents()
		{
			Content = null;
			Title = null;
			Scroll = null;
			Des = null;
			BtnContent = null;
			Btn = null;
			mData = null;
		}

		public UITextWindowData Data
		{
			get
			{
				return mData;
			}
		}

		private UITextWindowData mData
		{
			get
			{
				return mPrivateData ?? (mPrivateData = new UITextWindowData());
			}
			set
			{
				mUIData = value;
				mPrivateData = value;
			}
		}
	}
}
