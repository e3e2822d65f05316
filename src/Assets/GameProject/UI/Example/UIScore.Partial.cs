namespace QFramework.Example
{
    public partial class UIScore
    {
        protected override void OnInit(IUIData uiData = null)
        {
            mData = uiData as UIScoreData ?? new UIScoreData();
            TypeEventSystem.Global.Register<OnModuleQuit>(OnModuleQuit).UnRegisterWhenGameObjectDestroyed(gameObject);
            Confirm.onClick.AddListener(Confirm_OnClick);
            DownLoad.onClick.AddListener(DownLoad_OnClick);
        }

        /// <summary>
        /// 下载报告（网页端：报告模板和成绩数据交给网页下载）
        /// </summary>
        private void DownLoad_OnClick()
        {
            if (string.IsNullOrEmpty(InputName.text) || string.IsNullOrEmpty(InputId.text))
            {
                //与确认相同：提示姓名或者学号为空
                Confirm_OnClick();
                return;
            }
            WebGLDownLoadFile.Instance.Download(GetScoreDataJson());
        }
    }
}
