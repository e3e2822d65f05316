/*
 * Builds a panel listing device icons from the names in its data, placed on the left or right
 * edge. Names with no device config are logged and skipped. Icons load through a ResLoader kept
 * for the panel's lifetime and released in OnClose, and a module-quit event hides the panel.
 */
using System.Collections.Generic;
using DG.Tweening;
using QFramework;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
namespace QFramework.Example
{
	// Generate Id:365ce399-f4e1-429c-9f38-6dc1b461bb3f
	public class UIBackPackData : UIPanelData
	{
		public List<string> devices;
		public bool random;
		public string position;
		public float scrollSpeed = 25;
	}
	public partial class UIBackPack : UIPanel
	{
		private ResLoader mResLoader;
		public const string Name = "UIBackPack";
		protected override void OnInit(IUIData uiData = null)
		{
			mData = uiData as UIBackPackData ?? new UIBackPackData();
			mResLoader = ResLoader.Allocate();
			// The subscription ends when the panel's GameObject is destroyed, not when the panel
			// is hidden.
			TypeEventSystem.Global.Register<OnModuleQuit>(OnModuleQuit).UnRegisterWhenGameObjectDestroyed(gameObject);
		}
		protected override void OnOpen(IUIData uiData = null)
		{
			mData = uiData as UIBackPackData ?? new UIBackPackData();
			Content.RemoveAllChildren();
			foreach (var param in mData.devices)
			{
				var device = MonoSingleton<DeviceController>.Instance.GetDevice(param);
				if (device == null)
				{
					Debug.LogError(param + ":没有找到对应的Device配置");
					continue;
				}

				var item = Instantiate(ItemPrefab.gameObject, Content);
				item.name = device.Name;
				item.transform.Find("Name").GetComponent<TextMeshProUGUI>().text = device.Name;
				var icon = item.transform.Find("IconBg/Icon").GetComponent<Image>();
				var iconPath = Global.deviceIconsPath + device.Icon;
				var right = icon.transform.Find("Right").gameObject;
				var wrong = icon.transform.Find("Wrong").gameObject;
				var select = icon.transform.Find("Selected").gameObject;
				mResLoader.Add2Load(iconPath.ToNetImageResName(), (success, res) =>
				{
					if (success) icon.sprite = (res.Asset as Texture2D).GetSprite();
				}, true);
				item.GetComponent<Button>().onClick.AddListener(() =>
				{
				});
			}

			// No completion callback is needed, because each icon's own Add2Load callback sets its
			// sprite as it arrives.
			mResLoader.LoadAsync(null);
			// 1 is the top of the vertical scroll range, so every open starts at the first item.
			Scroll.verticalNormalizedPosition = 1;
			// Only the exact string "left" picks the left side; null or any other value takes the
			// default right side. For left, anchors and pivot of (0, 0.5) with a zero offset put
			// bg's left edge on the parent's left edge, vertically centred.
			switch (mData.position)
			{
				case "left":
					bg.rectTransform.anchorMin = new Vector2(0, 0.5f);
					bg.rectTransform.anchorMax = new Vector2(0, 0.5f);
					bg.rectTransform.anchoredPosition = Vector2.zero;
					bg.rectTransform.pivot = new Vector2(0, 0.5f);
					break;
				default:
					bg.rectTransform.anchorMin = new Vector2(1, 0.5f);
					bg.rectTransform.anchorMax = new Vector2(1, 0.5f);
					bg.rectTransform.anchoredPosition = Vector2.zero;
					bg.rectTransform.pivot = new Vector2(1, 0.5f);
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
			mResLoader.Recycle2Cache();
		}

		public void OnModuleQuit(OnModuleQuit arg)
		{
			Hide();
		}
	}
}
