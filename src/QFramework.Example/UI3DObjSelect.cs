/*
 * Lists every part of the current module's 3D body as a cloned button. On click, it records that
 * part globally, announces the start of body viewing, opens UIBody3D with the part and hides this
 * panel once that panel has opened.
 */
using QFramework;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
namespace QFramework.Example
{
	public class UI3DObjSelectData : UIPanelData
	{
		
	}
	public partial class UI3DObjSelect : UIPanel
	{
		public const string Name = "UI3DObjSelect";
		protected override void OnInit(IUIData uiData = null)
		{
			mData = uiData as UI3DObjSelectData ?? new UI3DObjSelectData();
		}
		protected override void OnOpen(IUIData uiData = null)
		{
			Content.RemoveAllChildren();
			foreach (var item in Singleton<Global>.Instance.curModule.body3d.parts)
			{
				// BtnItem acts as a template, and OnOpen clears Content first so reopening never
				// duplicates buttons.
				var go = Instantiate(BtnItem.gameObject, Content);
				go.transform.Find("Label").GetComponent<TextMeshProUGUI>().text = item.Key;
				go.GetComponent<Button>().onClick.AddListener(() =>
				{
					Singleton<Global>.Instance.cur3DPart = Singleton<Global>.Instance.curModule.body3d.parts[item.Key];
					TypeEventSystem.Global.Send<OnBody3DStart>();
					var data = new UIBody3DData();
					data.body = Singleton<Global>.Instance.cur3DPart;
					UIKit.OpenPanelAsync<UIBody3D>(UILevel.PopUI, data).ToAction().StartGlobal(() => Hide());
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
		
	}
}
