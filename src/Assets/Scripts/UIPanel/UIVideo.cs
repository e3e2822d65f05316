/*
 * Holds the settings passed to a video panel: a source url, an on-screen offset and size, and two
 * event names.
 */
using QFramework.Example;
using QFramework;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using TMPro;
using DG.Tweening;

namespace QFramework.Example
{
	public class UIVideoData : UIPanelData
	{
		public string url;
		public Vector2 offset;
		public Vector2 size;
		public string finishedEvent;
		public string closeEvent;
	}
}
