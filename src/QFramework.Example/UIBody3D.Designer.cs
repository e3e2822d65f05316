using QFramework;
using UnityEngine;
using UnityEngine.UI;

namespace QFramework.Example
{
	public partial class UIBody3D
	{
		[SerializeField]
		public Toggle HideAll;
		[SerializeField]
		public RectTransform LeftContent;
		[SerializeField]
		public Button ResetBtn;
		[SerializeField]
		public Toggle ActiveBtn;
		[SerializeField]
		public Button ActiveBack;
		[SerializeField]
		public Toggle DragBtn;
		[SerializeField]
		public Button DragReset;
		[SerializeField]
		public Button DragBack;
		[SerializeField]
		public Toggle MouseBtn;
		[SerializeField]
		public Button DrawBtn;
		[SerializeField]
		public RectTransform RightContent;
		[SerializeField]
		public RectTransform BodyContent;
		[SerializeField]
		public RectTransform BodyList;
		[SerializeField]
		public Button MenuBtn;
		[SerializeField]
		public Button CloseBtn;
		[SerializeField]
		public Toggle BodyItem;
		[SerializeField]
		public Button BodyBtn;

		private UIBody3DData mPrivateData = null;

		protected override void ClearUIComponents()
		{
			HideAll = null;
			LeftContent = null;
			ResetBtn = null;
			ActiveBtn = null;
			ActiveBack = null;
			DragBtn = null;
			DragReset = null;
			DragBack = null;
			MouseBtn = null;
			DrawBtn = null;
			RightContent = null;
			BodyContent = null;
			BodyList = null;
			MenuBtn = null;
			CloseBtn = null;
			BodyItem = null;
			BodyBtn = null;
			mData = null;
		}

		public UIBody3DData Data
		{
			get
			{
				return mData;
			}
		}

		private UIBody3DData mData
		{
			get
			{
				return mPrivateData ?? (mPrivateData = new UIBody3DData());
			}
			set
			{
				mUIData = value;
				mPrivateData = value;
			}
		}
	}
}
