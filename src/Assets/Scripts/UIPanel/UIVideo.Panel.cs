/*
 * A video panel. OnInit wires the finish and close-button handlers once, OnOpen applies each
 * open's data (size, position, clip url), OnShow starts playback and OnHide stops it. The finish
 * and close notifications are string events named in the data and sent only when non-empty.
 */
using QFramework;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

namespace QFramework.Example
{
	/// <summary>
	/// 视频窗口：播放 Global.videoPath + url，按 size 和 offset 摆放
	/// 播放完发送 finishedEvent，点击关闭发送 closeEvent 并隐藏
	/// </summary>
	public partial class UIVideo : UIPanel
	{
		public const string Name = "UIVideo";

		protected override void OnInit(IUIData uiData = null)
		{
			// Falls back to default data so the closures below never read a null mData; OnOpen
			// replaces it on every open.
			mData = uiData as UIVideoData ?? new UIVideoData();
			Player.loopPointReached += OnVideoFinished;
			CloseBtn.onClick.AddListener(() =>
			{
				Player.Stop();
				if (!string.IsNullOrEmpty(mData.closeEvent))
				{
					StringEventSystem.Global.Send(mData.closeEvent);
				}
				Hide();
			});
			// Leaving the module hides the panel, which stops playback through OnHide.
			TypeEventSystem.Global.Register<OnModuleQuit>((arg) => { Hide(); }).UnRegisterWhenGameObjectDestroyed(gameObject);
		}

		protected override void OnOpen(IUIData uiData = null)
		{
			mData = uiData as UIVideoData ?? new UIVideoData();
			// A zero size keeps the panel's current size; the offset is applied on every open, so
			// a zero offset centres on the anchor.
			if (mData.size != Vector2.zero)
			{
				Content.sizeDelta = mData.size;
			}
			Content.anchoredPosition = mData.offset;
			Player.isLooping = false;
			// The clip path is the plain concatenation of Global.videoPath and the data url.
			Player.url = Global.videoPath + mData.url;
		}

		/// <summary>
		/// 视频播放完
		/// </summary>
		private void OnVideoFinished(VideoPlayer source)
		{
			if (!string.IsNullOrEmpty(mData.finishedEvent))
			{
				StringEventSystem.Global.Send(mData.finishedEvent);
			}
		}

		protected override void OnShow()
		{
			Player.Play();
		}

		protected override void OnHide()
		{
			Player.Stop();
		}

		protected override void OnClose()
		{
			// Unhooks the finish handler added in OnInit.
			Player.loopPointReached -= OnVideoFinished;
		}
	}
}
