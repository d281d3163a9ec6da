/*
 * Shows one ending's illustration and name, both taken from EndingResName, which the opener must
 * set before Start. The close button pops the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPopupEnding : HPopup {
	public IllustItem EndingResName = null;

	public Image m_imgIllust;
	public Text m_textName;
	public Button m_btnClose;

	//------------------------------------------------------------------------------------
	// common functions
	//------------------------------------------------------------------------------------
	private void Awake()
	{
		InitCanvas();

		m_btnClose.onClick.AddListener(OnBtnClose);
	}

	void Start()
	{
		OnInit();
	}

	/// <summary>
	/// EndingResName must be non-null when Start runs: its strResName picks the sprite loaded
	/// through ResManager, and its strName fills the caption.
	/// </summary>
	private void OnInit()
	{
		// 엔딩 일러스트
		m_imgIllust.sprite = ResManager.shared().LoadSprite(EndingResName.strResName).sprite;
		m_textName.text = EndingResName.strName;
	}

	public void OnBtnClose()
	{
		SuperView.current.PopPopup(this);
	}
}
