/*
 * Options popup. Start copies the saved BGM, voice and effect volumes into the sliders and shows
 * the push state. Each slider change stores the value, saves the options and sets the volume of
 * the matching SoundManager source. The push button flips the flag, saves it, passes it to
 * NativeManager and refreshes the label.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPopupOption : HPopup {
	private DataManager.AppData	m_appData;

	public Slider m_sliderBGM;
	public Slider m_sliderVoice;
	public Slider m_sliderEffect;
	public Text m_textPush;
	public Button m_btnPush;
	public Button m_btnClose;

	//------------------------------------------------------------------------------------
	// common functions
	//------------------------------------------------------------------------------------
	private void Awake()
	{
		m_appData = DataManager.shared().appData;

		InitCanvas();

		m_sliderBGM.onValueChanged.AddListener(OnSliderBGM);
		m_sliderVoice.onValueChanged.AddListener(OnSliderVoice);
		m_sliderEffect.onValueChanged.AddListener(OnSliderEffect);
		m_btnPush.onClick.AddListener(OnBtnPush);
		m_btnClose.onClick.AddListener(OnBtnClose);
	}

	void Start()
	{
		OnInit();
	}

	private void OnInit()
	{
		// The listeners are already attached in Awake. So when a saved value differs from the
		// slider's current value, setting it here fires the matching handler, which saves and
		// applies it again.
		m_sliderBGM.value = m_appData.option.BGMVolume;
		m_sliderVoice.value = m_appData.option.VoiceVolume;
		m_sliderEffect.value = m_appData.option.EffectVolume;

		UpdateView();
	}

	public void OnBtnClose()
	{
		SuperView.current.PopPopup(this);
	}

	private void UpdateView()
	{
		m_textPush.text = Language.GetString(m_appData.option.bPushEnable ? "OPTION_PUSH_ON" : "OPTION_PUSH_OFF");
	}

	public void OnSliderBGM(float a_fValue)
	{
		m_appData.option.BGMVolume = a_fValue;
		// Options are saved on every value change, so dragging a slider writes them once per
		// change.
		m_appData.option.SaveData();
		SoundManager.current.BGM.volume = a_fValue;
	}

	public void OnSliderVoice(float a_fValue)
	{
		m_appData.option.VoiceVolume = a_fValue;
		m_appData.option.SaveData();
		SoundManager.current.Voice.volume = a_fValue;
	}

	public void OnSliderEffect(float a_fValue)
	{
		m_appData.option.EffectVolume = a_fValue;
		m_appData.option.SaveData();
		SoundManager.current.Effect.volume = a_fValue;
	}

	// 푸시 on/off
	public void OnBtnPush()
	{
		m_appData.option.bPushEnable = !m_appData.option.bPushEnable;
		m_appData.option.SaveData();
		NativeManager.CallSetPushEnable(m_appData.option.bPushEnable);

		UpdateView();
	}
}
