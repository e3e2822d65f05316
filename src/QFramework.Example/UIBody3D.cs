/*
 * Drives the tool panel for viewing one 3D body. OnOpen resolves the body's scene object and
 * builds a show/hide toggle for each plain sub-body and a +/- button pair for each sub-body marked
 * as a list. It then switches from the free camera to Show3DCamera, framed on that object.
 * Handlers set once in OnInit route drag and activation actions through Body3DController and open
 * helper panels. Before opening the menu-tree or draw panel, this panel registers for that panel's
 * close event and hides its side controls; on the event, it unregisters and shows them again.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using QFramework;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static XMLTool.Body3D;
using Button = UnityEngine.UI.Button;
using Toggle = UnityEngine.UI.Toggle;

namespace QFramework.Example
{
	// Generate Id:cb3e6526-fd2e-4c42-95fd-12d70cd00069
	public class UIBody3DData : UIPanelData
	{
		public Body body = new Body();
	}

	public partial class UIBody3D : UIPanel
	{
		public Dictionary<string, Body> bodyList { get; set; } = new Dictionary<string, Body>();
		/// <summary>
		/// Holds the reveal state for each list, keyed by list name and rebuilt on every OnOpen.
		/// </summary>
		private Dictionary<string, BodyListItem> bodyListIndex = new Dictionary<string, BodyListItem>();
		private GameObject root;

		/// <summary>
		/// Steps through a list of child parts in order, with index counting how many are shown.
		/// With bodys [a, b, c] and index 0, Add shows a (index 1), Add shows b (index 2), then Sub
		/// hides b (index 1). Add stops at the end and Sub stops at zero.
		/// </summary>
		public class BodyListItem
		{
			public Body root;
			public List<string> bodys = new List<string>();
			public int index = 0;

			public string GetCurName()
			{
				// Returns the entry at index, which is the next one Add would show, or null once
				// all are shown (index equals Count).
				if (index > bodys.Count - 1 || index < 0) return null;
				return bodys[index];
			}

			public void Add()
			{
				if (index < bodys.Count)
				{
					var key = bodys[index];
					Utility.FindObj(root.subBody[key].Path)?.SetActive(true);
					index++;
				}
			}

			public void Sub()
			{
				if (index > 0)
				{
					index--;
					var key = bodys[index];
					Utility.FindObj(root.subBody[key].Path)?.SetActive(false);
				}
			}
			
		}

		public const string Name = "UIBody3D";

		protected override void OnInit(IUIData uiData = null)
		{
			TypeEventSystem.Global.Register<OnModuleQuit>(OnModuleQuithandler)
				.UnRegisterWhenGameObjectDestroyed(this);
			DragBtn.onValueChanged.AddListener(isOn =>
			{
				DragBtn.transform.Find("SubBtns").gameObject.SetActive(isOn);
				MonoSingleton<Body3DController>.Instance.allowDrag = isOn;
				MonoSingleton<Body3DController>.Instance.SetStatus(Body3DController.Status.Drag, isOn);
				TypeEventSystem.Global.Send<OnBody3DDragChanged>();
			});
			DragBack.onClick.AddListener(() =>
			{
				var moveObj = MonoSingleton<Body3DController>.Instance.PopMoveObj();
				if (moveObj != null)
				{
					moveObj.GetComponent<ObjDrag>().OnDoubleClick();
				}
			});
			ActiveBtn.onValueChanged.AddListener(isOn =>
			{
				ActiveBtn.transform.Find("SubBtns").gameObject.SetActive(isOn);
				MonoSingleton<Body3DController>.Instance.SetStatus(Body3DController.Status.Active, isOn);
			});

			ActiveBack.onClick.AddListener(() =>
			{
				MonoSingleton<Body3DController>.Instance.PopActiveObj()?.gameObject.SetActive(true);
			});
			ResetBtn.onClick.AddListener(() => { ResetCamera(0.5f); });

			MenuBtn.onClick.AddListener(() =>
			{
				// Registered before opening so the menu tree's close event reaches
				// OnUIBody3DMenuTreeClose, which unregisters it again; each click adds one
				// registration.
				StringEventSystem.Global.Register("OnUIBody3DMenuTreeClose", OnUIBody3DMenuTreeClose);
				UIKit.OpenPanelAsync<UIBody3DMenuTree>(UILevel.PopUI, new UIBody3DMenuTreeData()
				{
					body = mData.body
				}).ToAction().StartGlobal();
				HideSelf(true);
			});
			
			DragReset.onClick.AddListener(() =>
			{
				// Undoes every stored move by popping until the controller's moveObjs is empty,
				// calling OnDoubleClick on each popped object's ObjDrag.
				while (MonoSingleton<Body3DController>.Instance.moveObjs.Count>0)
				{
					var moveObj = MonoSingleton<Body3DController>.Instance.PopMoveObj();
					if (moveObj != null)
					{
						moveObj.GetComponent<ObjDrag>().OnDoubleClick();
					}
				}
			});
			HideAll.onValueChanged.AddListener(isOn =>
			{
				if (isOn)
				{
					LeftContent.GetComponent<DOTweenAnimation>().DORestart();
					RightContent.GetComponent<DOTweenAnimation>().DORestart();
					HideAll.transform.Find("Label").GetComponent<TextMeshProUGUI>().text = "显示";
				}
				else
				{
					LeftContent.GetComponent<DOTweenAnimation>().DOPlayBackwards();
					RightContent.GetComponent<DOTweenAnimation>().DOPlayBackwards();
					HideAll.transform.Find("Label").GetComponent<TextMeshProUGUI>().text = "隐藏";
				}

				// The close button is visible only while the side panels are showing.
				CloseBtn.gameObject.SetActive(!isOn);
			});
			MouseBtn.onValueChanged.AddListener(isOn =>
			{
				if (isOn)
				{
					UIKit.OpenPanelAsync<UIBody3DMouse>(UILevel.Common).ToAction().StartGlobal();
				}
				else
				{
					UIKit.HidePanel<UIBody3DMouse>();
				}
			});
			DrawBtn.onClick.AddListener(() =>
			{
				StringEventSystem.Global.Register("OnUIDrawClose", OnUIDrawClose);
				UIKit.OpenPanelAsync<UIDraw>(UILevel.Common).ToAction().StartGlobal();
				HideSelf(true);
			});
		}

		private void OnModuleQuithandler(OnModuleQuit quit)
		{
			Hide();
		}

		private void OnUIDrawClose()
		{
			StringEventSystem.Global.UnRegister("OnUIDrawClose", OnUIDrawClose);
			HideSelf(false);
		}

		private void OnUIBody3DMenuTreeClose()
		{
			StringEventSystem.Global.UnRegister("OnUIBody3DMenuTreeClose", OnUIBody3DMenuTreeClose);
			HideSelf(false);
		}

		public void HideSelf(bool hide)
		{
			if (hide)
			{
				HideAll.GetComponent<DOTweenAnimation>().DORestart();
			}
			else
			{
				HideAll.GetComponent<DOTweenAnimation>().DOPlayBackwards();
			}

			// Setting isOn fires HideAll's onValueChanged listener when the value changes, which
			// also animates the left and right panels and the close button.
			HideAll.isOn = hide;
			CloseBtn.gameObject.SetActive(!hide);
		}


		protected override void OnOpen(IUIData uiData = null)
		{
			// A null argument keeps the previous data, and the mData getter creates an empty
			// UIBody3DData on first use.
			if (uiData != null)
				mData = uiData as UIBody3DData ?? new UIBody3DData();
			BodyContent.RemoveAllChildren();
			root = Utility.FindObj(mData.body.Path);
			root.SetActive(true);
			bodyList.Clear();
			foreach (var subBody in mData.body.subBody)
			{
				if (subBody.Value.isBodyList)
				{
					// Dictionary.Add throws if two list sub-bodies share a Name.
					bodyList.Add(subBody.Value.Name, subBody.Value);
				}
				else
				{
					var item = subBody.Value;
					var go = Instantiate(BodyItem.gameObject, BodyContent);
					go.transform.Find("Label").GetComponent<TextMeshProUGUI>().text = item.Name;
					var toggle = go.GetComponent<Toggle>();
					toggle.isOn = item.isShow;
					var curObj = Utility.FindObj(item.Path);
					// Syncs the object's active state to isShow so it matches the toggle before
					// any click.
					curObj.SetActive(item.isShow);
					toggle.onValueChanged.AddListener(isOn => { curObj.SetActive(isOn); });
				}
			}

			BodyList.RemoveAllChildren();
			bodyListIndex.Clear();
			// Each list starts with all its children hidden and index 0.
			foreach (var child in bodyList)
			{
				var item = child.Value;
				var add = Instantiate(BodyBtn.gameObject, BodyList);
				var sub = Instantiate(BodyBtn.gameObject, BodyList);
				add.transform.Find("Label").GetComponent<TextMeshProUGUI>().text = item.Name + "+";
				sub.transform.Find("Label").GetComponent<TextMeshProUGUI>().text = item.Name + "-";
				sub.name = add.name = item.Name;
				bodyListIndex.Add(item.Name, new BodyListItem()
				{
					index = 0,
					root = item
				});
				bodyListIndex[item.Name].bodys.Clear();
				foreach (var subChild in item.subBody)
				{
					bodyListIndex[item.Name].bodys.Add(subChild.Value.Name);
					Utility.FindObj(subChild.Value.Path)?.SetActive(false);
				}

				// Both buttons carry the list's name, so both handlers, each keyed by add.name,
				// find the same BodyListItem.
				add.GetComponent<Button>().onClick.AddListener(() => { bodyListIndex[add.name]?.Add(); });

				sub.GetComponent<Button>().onClick.AddListener(() => { bodyListIndex[add.name]?.Sub(); });
			}


			//相机定位到物体上
			FreeCameraController.instance.gameObject.SetActive(false);
			Show3DCamera.instance.gameObject.SetActive(true);
			ResetCamera(-1);
		}
		
		/// <summary>
		/// Frames the camera on root, which OnOpen sets, so this must not run before the first
		/// open.
		/// </summary>
		public void ResetCamera(float moveTime)
		{
			Show3DCamera.instance.ResetCamera(root.transform);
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
