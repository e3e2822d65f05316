/*
 * A label panel whose text and marker are driven from outside through Set and Active. Opening it
 * changes nothing, and a module quit hides it.
 */
using DG.Tweening;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace QFramework.Example
{
	public class UIDeviceTipData : UIPanelData
	{
	}
	public class UIDeviceTip : UIPanel
	{
		public const string Name = "UIDeviceTip";


		[SerializeField]
		public RectTransform Point;

		[SerializeField]
		public TextMeshProUGUI Label;

		private UIDeviceTipData mPrivateData = null;


		protected override void OnInit(IUIData uiData = null)
		{
			mData = uiData as UIDeviceTipData ?? new UIDeviceTipData();
			TypeEventSystem.Global.Register<OnModuleQuit>((arg) =>
			{
				Hide();
			}).UnRegisterWhenGameObjectDestroyed(gameObject);
		}
		protected override void OnOpen(IUIData uiData = null)
		{
			
		}

		public void Set(string txt)
		{
			// Turns each backslash followed by n into a real line break, so text that stores the
			// two characters between Line1 and Line2 shows on two lines.
			Label.text = System.Text.RegularExpressions.Regex.Replace(txt, @"\\n", "\n");
		}

		public void Active(bool active)
		{
			// Shows or hides only the Point marker and leaves the label visible.
			Point.gameObject.SetActive(active);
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
			Point = null;
			Label = null;
			
			mData = null;
		}
		
		public UIDeviceTipData Data
		{
			get
			{
				return mData;
			}
		}

		UIDeviceTipData mData
		{
			get
			{
				return mPrivateData ?? (mPrivateData = new UIDeviceTipData());
			}
			set
			{
				mUIData = value;
				mPrivateData = value;
			}
		}
	}
}
