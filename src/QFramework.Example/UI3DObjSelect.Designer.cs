using QFramework;
using UnityEngine;
using UnityEngine.UI;

namespace QFramework.Example
{
	public partial class UI3DObjSelect
	{
		[SerializeField]
		public RectTransform Content;
		[SerializeField]
		public Button BtnItem;

		private UI3DObjSelectData mPrivateData = null;

		protected override void ClearUIComponents()
		{
			Content = null;
			BtnItem = null;
			mData = null;
		}

		public UI3DObjSelectData Data
		{
			get
			{
				return mData;
			}
		}

		private UI3DObjSelectData mData
		{
			get
			{
				return mPrivateData ?? (mPrivateData = new UI3DObjSelectData());
			}
			set
			{
				mUIData = value;
				mPrivateData = value;
			}
		}
	}
}
