/*
 * Shows the ending reward message, which is ENDING_REWARD_MESSAGE with "[HERO]" replaced by the
 * current hero's name. The name comes from the key "HERO_<index>_NAME"; for example, nHeroIndex 2
 * looks up "HERO_2_NAME". The close button only pops the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIEndingReward : HPopup {
	private DataManager.AppData	m_appData;

	public Text m_textMessage;
	public Button m_btnClose;

	//------------------------------------------------------------------------------------
	// common functions
	//------------------------------------------------------------------------------------
	private void Awake()
	{
		m_appData = DataManager.shared().appData;

		InitCanvas();

		m_btnClose.onClick.AddListener(OnBtnClose);
	}

	void Start()
	{
		OnInit();
	}

	private void OnInit()
	{
		// 20화 이후 호감도 170 이상 (UIGame.CheckEnding)
		m_textMessage.text = Language.GetString("ENDING_REWARD_MESSAGE").Replace("[HERO]", Language.GetString("HERO_" + m_appData.game.nHeroIndex + "_NAME"));
	}

	public void OnBtnClose()
	{
		SuperView.current.PopPopup(this);
	}
}
