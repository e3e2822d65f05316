/*
 * Ends the timer panel. Stop kills the running tweens, snaps every value to its end and refreshes
 * the display. It then either finishes at once or waits for a click on the background. Finished
 * sends the configured string event and hides the panel.
 */
using DG.Tweening;

namespace QFramework.Example
{
	public partial class UITimeTip
	{
		/// <summary>
		/// 计时结束：停止动画，数值停在终值；
		/// 需要点击（needClick）时等点击背景后再结束，否则直接结束
		/// </summary>
		public void Stop()
		{
			if (!isRun)
			{
				return;
			}

			foreach (var item in dotwens)
			{
				item.Kill();
			}
			dotwens.Clear();
			imgTwen = null;

			//数值和文本停在终值
			foreach (UITimeTipData.ValueItem item in mData.values)
			{
				item.curValue = item.endValue;
			}
			Update();
			isRun = false;

			if (mData.needClick)
			{
				// Old background listeners are removed first, so a click runs only Finished.
				Bg.onClick.RemoveAllListeners();
				Bg.onClick.AddListener(Finished);
			}
			else
			{
				Finished();
			}
		}

		/// <summary>
		/// 发送结束事件并隐藏
		/// </summary>
		private void Finished()
		{
			//面板重新打开后又在计时，旧的点击不算
			if (isRun)
			{
				return;
			}
			Bg.onClick.RemoveAllListeners();
			if (!string.IsNullOrEmpty(mData.finishedEvent))
			{
				StringEventSystem.Global.Send(mData.finishedEvent);
			}
			Hide();
		}
	}
}
