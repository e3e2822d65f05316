/*
 * Runs the on-screen drawing overlay, whose toolbar forwards tool, color, alpha and brush-size
 * choices to the ScreenShotPainter singleton. OnOpen locks Show3DCamera movement, activates
 * DrawController, hands the painter its images, switches it on and pushes color, alpha and size;
 * OnHide unlocks the camera and deactivates DrawController. Icon doubles as the preview of color
 * and brush, so each setting is written to Icon first and then read back from it for the painter.
 */
using System;
using System.Linq;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace QFramework.Example
{
	public class UIDrawData : UIPanelData
	{
	}
	public class UIDraw : UIPanel
	{
		public const string Name = "UIDraw";

		[SerializeField]
		public RawImage captureBGImg;

		[SerializeField]
		public RawImage RawImg;

		[SerializeField]
		public RectTransform Content;

		[SerializeField]
		public Button ClearBtn;

		[SerializeField]
		public Button BackBtn;

		[SerializeField]
		public Toggle HideBtn;

		[SerializeField]
		public Button CloseBtn;

		[SerializeField]
		public Image Icon;

		[SerializeField]
		public UnityEngine.UI.Slider PenSizeSlider;

		[SerializeField]
		public Image PenHandle;

		[SerializeField]
		public TextMeshProUGUI Penvalue;

		[SerializeField]
		public UnityEngine.UI.Slider AlphaSlider;

		[SerializeField]
		public Image AlphaHandle;

		[SerializeField]
		public TextMeshProUGUI AlphaValue;

		[SerializeField]
		public Toggle Pen;

		[SerializeField]
		public Toggle Eraser;

		[SerializeField]
		public Toggle Line;

		[SerializeField]
		public Toggle Rect;

		[SerializeField]
		public Toggle Circle;

		[SerializeField]
		public Toggle Arrow;

		[SerializeField]
		public ToggleGroup Colors;

		[SerializeField]
		public Toggle Black;

		[SerializeField]
		public Toggle Red;

		[SerializeField]
		public Toggle Green;

		[SerializeField]
		public Toggle Blue;

		[SerializeField]
		public Toggle Yellow;

		[SerializeField]
		public Toggle Cyan;

		[SerializeField]
		public Toggle Purple;

		[SerializeField]
		public Toggle White;

		[SerializeField]
		public Image More;

		[SerializeField]
		public Image CirCleImg;

		[SerializeField]
		public Image RectImg;

		private UIDrawData mPrivateData = null;

		protected override void OnInit(IUIData uiData = null)
		{
			mData = uiData as UIDrawData ?? new UIDrawData();

			CloseBtn.onClick.AddListener(() =>
			{
				// Announces the close as the OnUIDrawClose string event before hiding.
				StringEventSystem.Global.Send("OnUIDrawClose");
				Hide();
			});

			PenSizeSlider.onValueChanged.AddListener(value =>
			{
				RefreshPenSize();
			});

			AlphaSlider.onValueChanged.AddListener(value =>
			{
				RefreshAlphaSet();
			});

			// Hovering a slider handle reveals its value label; Update hides both labels again
			// when the left mouse button is released.
			PenHandle.OnPointerEnterEvent((arg) =>
			{
				Penvalue.gameObject.SetActive(true);
			});

			AlphaHandle.OnPointerEnterEvent((arg) =>
			{
				AlphaValue.gameObject.SetActive(true);
			});

			HideBtn.onValueChanged.AddListener((isOn) =>
			{
				if (isOn)
				{
					// When on, the Content tween restarts from its beginning and the label text is
					// swapped; when off, the same tween plays in reverse and the other label text
					// is set.
					Content.GetComponent<DOTweenAnimation>().DORestart();
					HideBtn.transform.Find("Label").GetComponent<TextMeshProUGUI>().text = "显示";
				}
				else
				{
					Content.GetComponent<DOTweenAnimation>().DOPlayBackwards();
					HideBtn.transform.Find("Label").GetComponent<TextMeshProUGUI>().text = "隐藏";
				}
			});

			// Every Toggle under the Colors group gets a listener that sends the color of its
			// child Image named Color; the local copy of toggles[i] keeps each lambda bound to its
			// own toggle.
			var toggles = Colors.GetComponentsInChildren<Toggle>();
			for (int i = 0; i < toggles.Length; i++)
			{
				var toggle = toggles[i];
				toggle.onValueChanged.AddListener(isOn =>
				{
					if (isOn)
					{
						ChangeColor(toggle.transform.Find("Color").GetComponent<Image>().color);
					}
				});
			}

			BackBtn.onClick.AddListener(() =>
			{
				ScreenShotPainter.instance.Undo();
			});

			ClearBtn.onClick.AddListener(() =>
			{
				ScreenShotPainter.instance.Clear();
			});

			Pen.onValueChanged.AddListener(isOn =>
			{
				if (isOn)
				{
					ScreenShotPainter.instance.SetStatus(ScreenShotPainter.Status.Pen);
					// Pen and Eraser refresh the size because RefreshPenSize chooses the eraser or
					// the brush setter from Eraser.isOn; line, rectangle and circle only change
					// the mode.
					RefreshPenSize();
				}
			});

			Eraser.onValueChanged.AddListener(isOn =>
			{
				if (isOn)
				{
					ScreenShotPainter.instance.SetStatus(ScreenShotPainter.Status.Eraser);
					RefreshPenSize();
				}
			});

			Line.onValueChanged.AddListener(isOn =>
			{
				if (isOn)
				{
					ScreenShotPainter.instance.SetStatus(ScreenShotPainter.Status.Line);
				}
			});

			Rect.onValueChanged.AddListener(isOn =>
			{
				if (isOn)
				{
					ScreenShotPainter.instance.SetStatus(ScreenShotPainter.Status.Rect);
				}
			});

			Circle.onValueChanged.AddListener(isOn =>
			{
				if (isOn)
				{
					ScreenShotPainter.instance.SetStatus(ScreenShotPainter.Status.Circle);
				}
			});
		}

		public void ChangeColor(Color color)
		{
			// Only RGB is taken from the swatch; the alpha already set by the alpha slider is
			// kept.
			Icon.color = new Color(color.r, color.g, color.b, Icon.color.a);
			ScreenShotPainter.instance.SetPaintColor(Icon.color);
		}

		public void RefreshPenSize()
		{
			// Size falls as the slider rises: factor is value over maxValue, and size is the
			// max-value constant plus (1 - factor) times the factor constant, so a full slider
			// gives exactly the max-value constant. Height scales size by screen height over
			// width, so size 100 on 1920x1080 gives 56.25.
			var factor = PenSizeSlider.value / PenSizeSlider.maxValue;
			if (Eraser.isOn)
			{
				var size = PaintingParams.EraserSizeMaxValue + (1 - factor) * PaintingParams.EraserSizeFactor;
				var height = (float)Screen.height / Screen.width * size;

				ScreenShotPainter.instance.SetEraserSize(size, height);

				// The preview scale is screen width over size, divided by the icon rect size; for
				// example, 1920 / 100 = 19.2, and over a 32-pixel rect that gives 0.6.
				float scaleX = Screen.width / size;
				float scaleY = Screen.width / size;
				Icon.transform.localScale = new Vector3(scaleX / Icon.rectTransform.rect.width, scaleY / Icon.rectTransform.rect.height, 1);
			}
			else
			{
				var size = PaintingParams.BrushSizeMaxValue + (1 - factor) * PaintingParams.BrushSizeFactor;
				var height = (float)Screen.height / Screen.width * size;

				ScreenShotPainter.instance.SetPaintingSize(size, height);

				float scaleX = Screen.width / size;
				float scaleY = Screen.width / size;
				Icon.transform.localScale = new Vector3(scaleX / Icon.rectTransform.rect.width, scaleY / Icon.rectTransform.rect.height, 1);
			}

			Penvalue.text = PenSizeSlider.value.ToString();
		}

		public void RefreshAlphaSet()
		{
			var color = Icon.color;
			// The alpha slider is read as a percentage, so a value of 50 gives alpha 0.5.
			color.a = AlphaSlider.value / 100;
			Icon.color = color;
			ScreenShotPainter.instance.SetPaintColor(Icon.color);
			AlphaValue.text = AlphaSlider.value.ToString();
		}

		public void SetupCameraStack(Camera subCamera, Camera baseCamera)
		{
			var baseCameraData = baseCamera.GetUniversalAdditionalCameraData();
			// Adds the overlay camera to the URP base camera's stack only if it is missing, so
			// repeated calls never add it twice.
			if (!baseCameraData.cameraStack.Contains(subCamera))
			{
				baseCameraData.cameraStack.Add(subCamera);
			}
		}

		void Update()
		{
			if (Input.GetMouseButtonUp(0))
			{
				Penvalue.gameObject.SetActive(false);
				AlphaValue.gameObject.SetActive(false);
			}
		}

		void HandleSaveClearColorInput()
		{
			// 当按下S键时保存图像
			if (Input.GetKeyDown(KeyCode.S))
			{
				SaveDrawing();
			}
		}

		void SaveDrawing()
		{
			// 构建保存路径
			string folderPath = Application.dataPath + "/Drawings/";
			// The name has one-second resolution, so two saves in the same second target the same
			// file.
			string fileName = System.DateTime.Now.ToString("yyyyMMddHHmmss") + ".png";
			string path = folderPath + fileName;

			// 确保文件目录存在
			System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));

			// 保存屏幕截图到PNG
			ScreenCapture.CaptureScreenshot(path);
			// CaptureScreenshot writes the file later in the frame, so this log can run before the
			// file exists.
			Debug.Log("Drawing saved to: " + path);
		}

		protected override void OnOpen(IUIData uiData = null)
		{
			Show3DCamera.instance.lockMove = true;
			DrawController.instance.gameObject.SetActive(true);
			ScreenShotPainter.instance.Init(RawImg, captureBGImg, CirCleImg, RectImg);
			ScreenShotPainter.instance.SwitchOn(true);
			// Color goes first, then RefreshAlphaSet overwrites the alpha from the slider, and
			// then RefreshPenSize sends the size for whichever of pen or eraser is on.
			ScreenShotPainter.instance.SetPaintColor(Icon.color);
			RefreshAlphaSet();
			RefreshPenSize();
		}
		
		protected override void OnShow()
		{
		}
		
		protected override void OnHide()
		{
			Show3DCamera.instance.lockMove = false;
			DrawController.instance.gameObject.SetActive(false);
		}

		protected override void OnClose()
		{
		}

		protected override void ClearUIComponents()
		{
			captureBGImg = null;
			RawImg = null;
			Content = null;
			ClearBtn = null;
			BackBtn = null;
			HideBtn = null;
			CloseBtn = null;
			Icon = null;
			PenSizeSlider = null;
			PenHandle = null;
			Penvalue = null;
			AlphaSlider = null;
			AlphaHandle = null;
			AlphaValue = null;
			Pen = null;
			Eraser = null;
			Line = null;
			Rect = null;
			Circle = null;
			Arrow = null;
			Colors = null;
			Black = null;
			Red = null;
			Green = null;
			Blue = null;
			Yellow = null;
			Cyan = null;
			Purple = null;
			White = null;
			More = null;
			CirCleImg = null;
			RectImg = null;
			
			mData = null;
		}
		
		public UIDrawData Data
		{
			get
			{
				return mData;
			}
		}

		UIDrawData mData
		{
			get
			{
				return mPrivateData ?? (mPrivateData = new UIDrawData());
			}
			set
			{
				mUIData = value;
				mPrivateData = value;
			}
		}
	}
}
