/*
 * Pops up an image loaded from Global.imagePath plus the relative imgPath, with a looping loading
 * animation until the texture arrives. It then shows the image at its native or given size and at
 * the given position. The close button hides the panel, and dragging is enabled according to
 * isDrag.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace QFramework.Example
{
	public class UIImageTipData : UIPanelData
	{
		/// <summary>
		/// If left at zero, the image keeps its native pixel size.
		/// </summary>
		public Vector2 size;

		public string imgPath;

		public Vector2 position;

		public bool isDrag = true;
	}
	public class UIImageTip : UIPanel
	{
		DOTweenAnimation loadingAnim;
		ResLoader loader;
		public const string Name = "UIImageTip";

		[SerializeField]
		public Image Bg;

		[SerializeField]
		public Image Img;

		[SerializeField]
		public Button CloseBtn;

		[SerializeField]
		public Image Loading;

		private UIImageTipData mPrivateData = null;

		protected override void OnInit(IUIData uiData = null)
		{
			loadingAnim = Loading.GetComponent<DOTweenAnimation>();
			CloseBtn.onClick.AddListener(() =>
			{
				Hide();
			});
		}

		protected override void OnOpen(IUIData uiData = null)
		{
			mData = uiData as UIImageTipData ?? new UIImageTipData();

			Loading.gameObject.SetActive(true);
			loadingAnim.DOPlay();

			Img.gameObject.SetActive(false);
			Img.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

			// Releases the loader from the previous open before starting a new one.
			loader?.Recycle2Cache();
			loader = ResLoader.Allocate();
			var realPath = Global.imagePath + mData.imgPath;
			loader.Add2Load(NetImageResUtil.ToNetImageResName(realPath), (success, res) =>
			{
				// On failure nothing changes: the loading animation keeps playing and the image
				// stays hidden.
				if (success)
				{
					Img.sprite = Utility.GetSprite(res.Asset as Texture2D);
					if (mData.size == default)
                    {
						Img.SetNativeSize();
                    }
                    else
                    {
						Img.rectTransform.sizeDelta = mData.size;
					}
					Img.gameObject.SetActive(true);
					loadingAnim.DOPause();
					Loading.gameObject.SetActive(false);
				}
			}, true);

			Img.GetComponent<UIDragItem>().enabled = mData.isDrag;
            // The position is set before the load finishes and replaces the reset to zero above,
            // so the image appears at its place once shown.
            Img.rectTransform.anchoredPosition = mData.position;
            loader.LoadAsync();
		}
		
		protected override void OnShow()
		{
		}
		
		protected override void OnHide()
		{
		}

		protected override void OnClose()
		{
			loader?.Recycle2Cache();
		}

		protected override void ClearUIComponents()
		{
			Bg = null;
			Img = null;
			CloseBtn = null;
			Loading = null;
			
			mData = null;
		}
		
		public UIImageTipData Data
		{
			get
			{
				return mData;
			}
		}

		UIImageTipData mData
		{
			get
			{
				return mPrivateData ?? (mPrivateData = new UIImageTipData());
			}
			set
			{
				mUIData = value;
				mPrivateData = value;
			}
		}
	}
}
