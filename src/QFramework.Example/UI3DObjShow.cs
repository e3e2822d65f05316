/*
 * Shows a set of device models one at a time, each picked from a generated list of toggle items.
 * OnOpen unlocks the free camera, turns on Show3DCamera and builds one item per ObjData, queuing
 * its icon on the shared ResLoader; after the icons load, it turns the first toggle on. Turning an
 * item on clones that device's model, applies its transform and hands it to Show3DCamera with its
 * orbit limits, and turning it off destroys the clone. OnHide relocks the camera and releases the
 * loaded resources.
 */
using System.Collections.Generic;
using AOT;
using DG.Tweening;
using QFramework;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Image = UnityEngine.UI.Image;

namespace QFramework.Example
{
	// Generate Id:2e0cf3d1-b910-408d-b40d-73d8e2dcd16c
    public class UI3DObjShowData : UIPanelData
    {
        /// <summary>
        /// Per-device view settings: the starting transform, plus the speeds, zoom distances and
        /// pitch limits passed to Show3DCamera.
        /// </summary>
        public class ObjData
        {
	        public string deviceName;
	        public Vector3 rotate = Vector3.zero;
	        public Vector3 position = Vector3.zero;
	        public Vector3 scale = Vector3.one;
	        public float rotateSpeed = 10;
	        public float moveSpeed = 0.1f;
	        public float distance = 0.2f;
	        public float distanceMin = 0.2f;
	        public float distanceMax = 20;
	        public float pitchMin = -30;
	        public float pitchMax = 80;
        }

        public List<ObjData> datas;
    }

    public partial class UI3DObjShow : UIPanel
    {
	    private ResLoader loader;
        public const string Name = "UI3DObjShow";
        protected override void OnInit(IUIData uiData = null)
        {
	        // Allocated once here; OnHide recycles it and allocates a fresh one, so each OnOpen
	        // starts with an empty load list.
	        loader = ResLoader.Allocate();
	        rawImg = DeviceRawImage.GetComponent<RectTransform>();
        }
	    GameObject curObj;
	    private RectTransform rawImg;
	    

        protected override void OnOpen(IUIData uiData = null)
        {
	        mData = uiData as UI3DObjShowData ?? new UI3DObjShowData();
	        FreeCameraController.instance.SetLock(false, false);
	        Show3DCamera.instance.gameObject.SetActive(true);
	        Content.RemoveAllChildren();
	        foreach (var objData in mData.datas)
	        {
		        var device = MonoSingleton<DeviceController>.Instance.GetDevice(objData.deviceName);
		        var item = Instantiate(ItemPrefab.gameObject, Content);
		        item.name = device.Name;
		        item.transform.Find("Name").GetComponent<TextMeshProUGUI>().text = device.Name;
		        var icon = item.transform.Find("IconBg/Icon").GetComponent<Image>();
		        var iconPath = Global.deviceIconsPath + device.Icon;
		        loader.Add2Load(iconPath.ToNetImageResName(), (success, res) =>
		        {
			        if (success) icon.sprite = (res.Asset as Texture2D).GetSprite();
		        }, true);
		        var toggle = item.GetComponent<Toggle>();
		        toggle.onValueChanged.AddListener(isOn =>
		        {
			        if (isOn)
			        {
				        // curObj holds only the latest clone, and the off branch destroys
				        // whichever clone it currently points to.
				        curObj = Instantiate(MonoSingleton<DeviceController>.Instance
					        .GetDeviceObj(objData.deviceName));
				        curObj.transform.position = objData.position;
				        curObj.transform.localScale = objData.scale;
				        curObj.transform.eulerAngles = objData.rotate;
				        curObj.gameObject.SetActive(true);
				        Show3DCamera.instance.Set(curObj.transform, objData.rotateSpeed, objData.moveSpeed, objData.distance,
					        objData.pitchMin, objData.pitchMax, objData.distanceMin, objData.distanceMax, rawImg, true);
			        }
			        else
			        {
				        if (curObj)
				        {
					        Destroy(curObj);
					        curObj = null;
				        }
			        }
		        });
	        }

	        loader.LoadAsync(() =>
	        {
		        // Runs after every queued icon finishes. The side image shows only when there is
		        // more than one device, and switching the first toggle on fires its listener so
		        // the first model appears. Requires at least one entry in datas.
		        Right.gameObject.SetActive(mData.datas.Count > 1);
		        Content.GetChild(0).GetComponent<Toggle>().isOn = true;
	        });
        }
	
        
        protected override void OnShow()
        {
        }
	
        protected override void OnHide()
        {
	        FreeCameraController.instance.SetLock(true,true);
	        Show3DCamera.instance.gameObject.SetActive(false);
	        loader.Recycle2Cache();
	        loader = ResLoader.Allocate();
	        if (curObj) Destroy(curObj);
        }
	
        protected override void OnClose()
        {
        }
    }
}
