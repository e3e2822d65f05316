using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

namespace QFramework.Example
{
	public partial class UIVideo
	{
		[SerializeField]
		public Image Mask;
		[SerializeField]
		public RectTransform Content;
		[SerializeField]
		public RawImage VideoImg;
		[SerializeField]
		public VideoPlayer Player;
		[SerializeField]
		public Button CloseBtn;

		private UIVideoData mPrivateData = null;

		protected override void ClearUIComponents()
		{
			Mask = null;
			Content = null;
			VideoImg = null;
			Player = null;
			CloseBtn = null;
			mData = null;
		}

		public UIVideoData Data
		{
			get
			{
				return mData;
			}
		}

		private UIVideoData mData
		{
			get
			{
				return mPrivateData ?? (mPrivateData = new UIVideoData());
			}
			set
			{
				mUIData = value;
				mPrivateData = value;
			}
		}
	}
}
