/*
 * Binds the settings panel. Music volume, voice volume and mouse speed settings push their values
 * into the panel at registration and on each change. The voice and mouse sliders and the add/sub
 * buttons get their own handlers, and confirm only hides the panel.
 */
namespace QFramework.Example
{
    public partial class UISetting
    {
        protected override void OnInit(IUIData uiData = null)
        {
            mData = uiData as UISettingData ?? new UISettingData();

            //设置值 -> 滑动条（设置值由 PlayerPrefs 保存）
            AudioKit.Settings.MusicVolume.RegisterWithInitValue(OnMusicVolumeChanged).UnRegisterWhenGameObjectDestroyed(gameObject);
            // RegisterWithInitValue calls the handler once with the current value, so the controls
            // show the stored setting before any change happens.
            AudioKit.Settings.VoiceVolume.RegisterWithInitValue(OnVoiceVolumeChanged).UnRegisterWhenGameObjectDestroyed(gameObject);
            Global.appSetting.MouseMoveSpeed.RegisterWithInitValue(OnMouseMoveSpeedChanged).UnRegisterWhenGameObjectDestroyed(gameObject);

            //滑动条 -> 设置值
            VoiceSlider.onValueChanged.AddListener(OnVoiceSliderChanged);
            MouseSlider.onValueChanged.AddListener(OnMouseSliderChanged);

            VoiceAdd.onClick.AddListener(OnVoiceAddClick);
            VoiceSub.onClick.AddListener(OnVoiceSubClick);
            MouseAdd.onClick.AddListener(OnMouseAddClick);
            MouseSub.onClick.AddListener(OnMouseSubClick);

            ConfirmBtn.onClick.AddListener(() =>
            {
                Hide();
            });
        }
    }
}
