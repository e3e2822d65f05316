using QFramework;
using UnityEngine;
using UnityEngine.UI;

namespace QFramework.Example
{
	public partial class UI3DObjShow
	{
		[SerializeField]
		public Image Right;
		[SerializeField]
		public ScrollRect Scroll;
		[SerializeField]
		public RectTransform Content;
		[SerializeField]
		public RawImage ObjBg;
		[SerializeField]
		public RawImage DeviceRawImage;
		[SerializeField]
		public Image ItemPrefab;

		private UI3DObjShowData mPrivateData = null;

		protected override void ClearUIComponents()
		{
			Right = null;
			Scroll = null;
			Content = null;
			ObjBg = null;
			DeviceRawImage = null;
			ItemPrefab = null;
			mData = null;
		}

		public UI3DObjShowData Data
		{
			get
			{
				return mData;
			}
		}

		private UI3DObjShowData mData
		{
			get
			{
				return mPrivateData ?? (mPrivateData = new UI3DObjShowData());
			}
			set
			{
				mUIData = value;
				mPrivateData = value;
			}
		}
	}
}
