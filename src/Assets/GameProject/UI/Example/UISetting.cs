/*
 * Changes two app settings through plus/minus buttons and sliders: one volume shared by music and
 * voice, and the mouse move speed. The button handlers step the volume by 0.1 and the speed by
 * 0.01 and clamp the result. The slider handlers write the slider value through unchanged. The
 * changed handlers copy a setting back into its slider, so a button step also moves the slider.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace QFramework.Example
{
    public class UISettingData : UIPanelData
    {
    }
    public partial class UISetting : UIPanel
    {
		public const string Name = "UISetting";

		[SerializeField]
		public Button VoiceAdd;
		[SerializeField]
		public Button VoiceSub;
		[SerializeField]
		public Slider VoiceSlider;

		[SerializeField]
		public Button MouseAdd;
		[SerializeField]
		public Button MouseSub;
		[SerializeField]
		public Slider MouseSlider;
		[SerializeField]
		public Button ConfirmBtn;
		private UISettingData mPrivateData;

		public void OnMouseSpeedChange(float value)
		{
			// The result is clamped to 0.01–0.1. At 0.1, another +0.01 stays at 0.1; at 0.02,
			// -0.01 gives 0.01 and a further -0.01 stays at 0.01.
			Global.appSetting.MouseMoveSpeed.Value = Mathf.Clamp(Global.appSetting.MouseMoveSpeed.Value + value, 0.01f, 0.1f);
		}

		public void OnVolumeChange(float value) 
		{
			//音乐与语音同一音量（滑动条同时改两者），在 0.1~1 之间
			var volume = Mathf.Clamp(AudioKit.Settings.MusicVolume.Value + value, .1f, 1);
			// The step starts from the music volume, and both values are set to the result. Music
			// at 0.95 plus 0.1 clamps to 1, so voice also becomes 1, whatever it was.
			AudioKit.Settings.MusicVolume.Value = volume;
			AudioKit.Settings.VoiceVolume.Value = volume;
        }

        /// <summary>
        /// Music and voice changes both drive the single VoiceSlider, because they share one
        /// volume.
        /// </summary>
        private void OnMusicVolumeChanged(float v)
        {
            VoiceSlider.value = v;
        }

        private void OnVoiceVolumeChanged(float v)
        {
            VoiceSlider.value = v;
        }

        private void OnMouseMoveSpeedChanged(float v)
        {
            MouseSlider.value = v;
        }

        private void OnVoiceAddClick()
        {
            OnVolumeChange(0.1f);
        }

        private void OnVoiceSubClick()
        {
            OnVolumeChange(-0.1f);
        }

        private void OnMouseAddClick()
        {
            OnMouseSpeedChange(0.01f);
        }

        private void OnMouseSubClick()
        {
            OnMouseSpeedChange(-0.01f);
        }

        /// <summary>
        /// Unlike the button handlers, the slider handlers write their values without clamping.
        /// </summary>
        private static void OnVoiceSliderChanged(float volume)
        {
            AudioKit.Settings.MusicVolume.Value = volume;
            AudioKit.Settings.VoiceVolume.Value = volume;
        }

        private static void OnMouseSliderChanged(float speed)
        {
            Global.appSetting.MouseMoveSpeed.Value = speed;
        }

        protected override void OnOpen(IUIData uiData = null)
		{
		}

		protected override void OnShow()
		{

		}

		protected override void OnHide()
		{

		}

		protected override void OnClose()
		{
		}
		
		protected override void ClearUIComponents()
		{
			VoiceAdd = null;
			VoiceSub = null;
			VoiceSlider = null;
			MouseAdd = null;
			MouseSub = null;
			MouseSlider = null;
			ConfirmBtn = null;
			
			mData = null;
		}
		
		public UISettingData Data
		{
			get
			{
				return mData;
			}
		}

        private UISettingData mData
        {
            get
            {
                return mPrivateData ?? (mPrivateData = new UISettingData());
            }
            set
            {
                mUIData = value;
                mPrivateData = value;
            }
        }
    }
}
