/*
 * Shows a list of text buttons built from UIBtnsData.btns, with one clone of BtnPrefab per string
 * under BtnContent, and hides itself when any button is clicked, when a module quits, or when the
 * operation step changes. The module-quit listener lasts as long as the GameObject. The step
 * listener is added on each open and dropped when the panel is disabled, so it is active only
 * while the panel is shown.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace QFramework.Example
{
	public class UIBtnsData : UIPanelData
	{
		public List<string> btns = new List<string>();
	}
	public class UIBtns : UIPanel
	{
		public const string Name = "UIBtns";

		[SerializeField]
		public RectTransform BtnContent;

		[SerializeField]
		public Button BtnPrefab;

		private UIBtnsData mPrivateData = null;

		protected override void OnInit(IUIData uiData = null)
		{
			mData = uiData as UIBtnsData ?? new UIBtnsData();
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
			mData = uiData as UIBtnsData ?? new UIBtnsData();

			// Old buttons are removed first so that reopening with a new list never stacks
			// buttons; an empty list leaves the content empty.
			BtnContent.RemoveAllChildren();
			foreach (var item in mData.btns)
			{
				var go = GameObject.Instantiate(BtnPrefab.gameObject, BtnContent);
				go.name = item;
				go.transform.Find("Label").GetComponent<TextMeshProUGUI>().text = item;
				go.GetComponent<Button>().onClick.AddListener(() => {
					Hide();
				});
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
			BtnContent = null;
			BtnPrefab = null;
			
			mData = null;
		}
		
		public UIBtnsData Data
		{
			get
			{
				return mData;
			}
		}

		UIBtnsData mData
		{
			get
			{
				return mPrivateData ?? (mPrivateData = new UIBtnsData());
			}
			set
			{
				mUIData = value;
				mPrivateData = value;
			}
		}
	}
}
