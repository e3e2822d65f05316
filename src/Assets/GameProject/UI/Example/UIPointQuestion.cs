/*
 * Places one marker per scene object named in a comma-separated path list, and keeps each marker
 * over its object's screen position every frame. OnOpen finds each path with Utility.FindObj, puts
 * a copy of PointPrefab under Content and records the object–marker pair in pointMap. Update then
 * reads pointMap to move the markers. The panel hides when a module quits or, while open, when the
 * step status changes. Hiding empties pointMap, so Update stops moving the markers.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace QFramework.Example
{
    public class UIPointQuestion : UIPanel
    {
		public const string Name = "UIPointQuestion";

		[SerializeField]
		public Button PointPrefab;
		[SerializeField]
		public RectTransform Content;

		/// <summary>
		/// Maps each found scene object (key) to its marker (value). OnOpen fills it and OnHide
		/// empties it.
		/// </summary>
		public Dictionary<GameObject, GameObject> pointMap = new Dictionary<GameObject, GameObject>();

		private UIPointQuestionData mPrivateData;

		protected override void OnInit(IUIData uiData = null)
		{
			mData = uiData as UIPointQuestionData ?? new UIPointQuestionData();
			TypeEventSystem.Global.Register<OnModuleQuit>((arg) =>
			{
				Hide();
			}).UnRegisterWhenGameObjectDestroyed(gameObject);
        }

        private void OnStepChanged(OperationController.StepStatusOnChange change)
        {
            Hide();
        }

        protected override void OnOpen(IUIData uiData = null)
		{
			TypeEventSystem.Global.Register<OperationController.StepStatusOnChange>(OnStepChanged).UnRegisterWhenDisabled(gameObject);
			mData = uiData as UIPointQuestionData ?? new UIPointQuestionData();
            // Removing the old markers and clearing the map first keeps a reopen from showing the
            // previous question's markers.
            Content.RemoveAllChildren();
            pointMap.Clear();
            string[] paths = mData.paths.Split(',');
            for (int i = 0; i < paths.Length; i++)
            {
                string path = paths[i];
                GameObject obj = Utility.FindObj(path);
                if (obj != null)
                {
                    GameObject point = Instantiate(PointPrefab.gameObject, Content);
                    // The name comes from the index in the path list, not from a running count, so
                    // a missing path leaves a gap. For paths "A,B,C" with B missing, the markers
                    // are named 1 and 3.
                    point.name = (i + 1).ToString();
                    pointMap[obj] = point;
                }
                else
                {
                    Debug.LogError("没有找到路径" + path);
                }
            }
        }
        private void Update()
        {
            if (gameObject.activeSelf)
            {
                foreach (var item in pointMap)
                {
                    // WorldToScreenPoint gives pixel coordinates, which are written straight to
                    // the marker's transform position.
                    Vector3 pos = Camera.main.WorldToScreenPoint(item.Key.Position());
                    item.Value.transform.position = pos;
                }
            }
        }
        protected override void OnShow()
		{

		}

		protected override void OnHide()
		{
            pointMap.Clear();
        }

		protected override void OnClose()
		{
		}
		
		protected override void ClearUIComponents()
		{
			PointPrefab = null;
			Content = null;
			
			mData = null;
		}
		
		public UIPointQuestionData Data
		{
			get
			{
				return mData;
			}
		}

        private UIPointQuestionData mData
        {
            get
            {
                // Creates an empty data object on first read, so Data returns an object even after
                // ClearUIComponents sets mData to null.
                return mPrivateData ?? (mPrivateData = new UIPointQuestionData());
            }
            set
            {
                // The setter also writes the base class's mUIData, so both fields refer to the
                // same data object.
                mUIData = value;
                mPrivateData = value;
            }
        }
    }
}
