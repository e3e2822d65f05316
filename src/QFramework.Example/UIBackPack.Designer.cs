using QFramework;
using UnityEngine;
using UnityEngine.UI;

namespace QFramework.Example
{
	public partial class UIBackPack
	{
		[SerializeField]
		public Image bg;
		[SerializeField]
		public ScrollRect Scroll;
		[SerializeField]
		public RectTransform Content;
		[SerializeField]
		public Button ItemPrefab;

		private UIBackPackData mPrivateData = null;

		protected override void ClearUIComponents()
		{
			bg = null;
			Scroll = null;
			Content = null;
			ItemPrefab = null;
			mData = null;
		}

		public UIBackPackData Data
		{
			get
			{
				return mData;
			}
		}

		private UIBackPackData mData
		{
			get
			{
				return mPrivateData ?? (mPrivateData = new UIBackPackData());
			}
			set
			{
				mUIData = value;
				mPrivateData = value;
			}
		}
	}
}
