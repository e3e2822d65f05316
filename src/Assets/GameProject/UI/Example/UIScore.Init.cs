/*
 * Sets up the score panel. It takes the passed data or a fresh one, ties the module-quit handler
 * to the panel's lifetime and wires both buttons. Download either hands the score JSON to the
 * browser or falls back to the confirm path.
 */
using UnityEngine;

namespace QFramework.Example
{
    public partial class UIScore
    {
        protected override void OnInit(IUIData uiData = null)
        {
            mData = uiData as UIScoreData ?? new UIScoreData();
            // UnRegisterWhenGameObjectDestroyed drops this listener together with the panel's
            // GameObject.
            TypeEventSystem.Global.Register<OnModuleQuit>(OnModuleQuit).UnRegisterWhenGameObjectDestroyed(gameObject);
            Confirm.onClick.AddListener(Confirm_OnClick);
            DownLoad.onClick.AddListener(DownLoad_OnClick);
        }

        /// <summary>
        /// 下载报告：网页端不能写本地文件，报告模板和成绩数据交给网页下载；其他平台与确认相同（填写报告保存到本地）
        /// </summary>
        private void DownLoad_OnClick()
        {
            if (Application.platform != RuntimePlatform.WebGLPlayer || string.IsNullOrEmpty(InputName.text) || string.IsNullOrEmpty(InputId.text))
            {
                //姓名或者学号为空时同样提示
                Confirm_OnClick();
                return;
            }
            WebGLDownLoadFile.Instance.Download(GetScoreDataJson());
        }
    }
}
