/*
 * Lets the user pick between two preset camera poses, near and normal, by tweening the ZFrame
 * child of the UI root to the position and Euler rotation stored in UICameraSwitchData, over the
 * matching time. Each toggle's listener starts its tween when the toggle is switched on and shows
 * its Bg/Line marker only while it is on. OnOpen chooses which toggles appear and which pose to
 * apply. Update turns both toggles off as soon as a WASD key is pressed, which leaves the camera
 * in free movement.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace QFramework.Example
{
	public class UICameraSwitchData : UIPanelData
	{
		public string nearDevice;
		public string normalDevice;
		public Vector3 nearPos;
		public Vector3 nearRot;
		public Vector3 normalPos;
		public Vector3 normalRot;
		public float nearTime;
		public float normalTime;
		public string isOn;
	}
	public class UICameraSwitch : UIPanel
	{
		public const string Name = "UICameraSwitch";

		[SerializeField]
		public Toggle Near;

		[SerializeField]
		public Toggle Far;

		private UICameraSwitchData mPrivateData = null;

		protected override void OnInit(IUIData uiData = null)
		{
			TypeEventSystem.Global.Register<OnModuleQuit>((arg) =>
			{
				Hide();
			}).UnRegisterWhenGameObjectDestroyed(gameObject);

			mData = uiData as UICameraSwitchData ?? new UICameraSwitchData();
			Near.onValueChanged.AddListener((isOn) =>
			{
				if (isOn)
				{
					this.SetNear();
				}
				Near.transform.Find("Bg/Line").gameObject.SetActive(isOn);
			});
			Far.onValueChanged.AddListener((isOn) =>
			{
				if (isOn)
				{
					this.SetNormal();
				}
				Far.transform.Find("Bg/Line").gameObject.SetActive(isOn);
			});
		}

		/// <summary>
		/// This stays false after the first WASD press for the life of this panel instance, so the
		/// free-move tip pops up only once, even across reopenings.
		/// </summary>
		bool firstFreeMove = true;
		public void SetNear()
		{
			var zframe = UIRoot.Instance.transform.Find("ZFrame");
			zframe.DOMove(mData.nearPos, mData.nearTime);
			zframe.DORotate(mData.nearRot, mData.nearTime);
		}

		public void SetNormal()
		{
			var zframe = UIRoot.Instance.transform.Find("ZFrame");
			zframe.DOMove(mData.normalPos, mData.normalTime);
			zframe.DORotate(mData.normalRot, mData.normalTime);
		}

		protected override void OnOpen(IUIData uiData = null)
		{
			mData = uiData as UICameraSwitchData ?? new UICameraSwitchData();

			// A pose left at Vector3.zero counts as unset and hides its toggle.
			Near.gameObject.SetActive(mData.nearPos != default);
			Far.gameObject.SetActive(mData.normalPos != default);

			if (string.IsNullOrEmpty(mData.isOn))
			{
				if (Near.isOn && Near.gameObject.activeSelf)
				{
					SetNear();
				}

				if (Far.isOn && Far.gameObject.activeSelf)
				{
					SetNormal();
				}
			}
			else
			{
				switch (mData.isOn)
				{
					case "near":
						// Setting isOn to the value it already has raises no onValueChanged, so a
						// toggle that is already on gets its pose applied directly; any isOn value
						// other than near or normal changes nothing.
						if (!Near.isOn)
						{
							Near.isOn = true;
						}
                        else
                        {
							SetNear();
						}
						break;
					case "normal":
						if (!Far.isOn)
						{
							Far.isOn = true;
						}
						else
						{
							SetNormal();
						}
						break;
					default:
						break;
				}
			}

			
		}

		private void Update()
		{
			if (Near.isOn || Far.isOn)
			{
				if (Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.D))
				{
					// Turning both toggles off runs their listeners with false, which hides the
					// markers without starting a tween.
					Near.isOn = false;
					Far.isOn = false;
					if (firstFreeMove)
					{
						var data = new UITipWindowData()
						{
							txt = "已切换至自由移动视角，点右下角按钮可回到预置视角。"
						};
						data.btns.Add(new UITipWindowData.ItemData()
						{
							txt = "确定"
						});
						UIKit.OpenPanelAsync<UITipWindow>(UILevel.PopUI, data).ToAction().StartGlobal();
						firstFreeMove = false;
					}
				}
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
			Near = null;
			Far = null;
			
			mData = null;
		}
		
		public UICameraSwitchData Data
		{
			get
			{
				return mData;
			}
		}

		UICameraSwitchData mData
		{
			get
			{
				return mPrivateData ?? (mPrivateData = new UICameraSwitchData());
			}
			set
			{
				mUIData = value;
				mPrivateData = value;
			}
		}
	}
}
