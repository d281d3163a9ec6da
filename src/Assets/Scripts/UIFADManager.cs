/*
 * Full-screen ad popup whose image is the sprite preloaded by Common2catManager. Tapping the ad
 * opens its link URL and reports a statistic carrying the ad number, and "not today" stores a flag
 * and the current time before closing.
 */
using UnityEngine;
using UnityEngine.UI;

// 전면 팝업 광고 (Common2catManager.fad)
public class UIFADManager : HPopup {
	public Image m_imgAd;
	public Button m_btnAd;
	public Button m_btnNotToday;
	public Button m_btnClose;

	//------------------------------------------------------------------------------------
	// common functions
	//------------------------------------------------------------------------------------
	private void Awake()
	{
		InitCanvas();

		m_btnAd.onClick.AddListener(OnBtnAd);
		m_btnNotToday.onClick.AddListener(OnBtnNotToday);
		m_btnClose.onClick.AddListener(OnBtnClose);
	}

	void Start()
	{
		OnInit();
	}

	private void OnInit()
	{
		m_imgAd.sprite = Common2catManager.current.m_fadFileSprite;
	}

	public void OnBtnClose()
	{
		SuperView.current.PopPopup(this);
	}

	public void OnBtnAd()
	{
		FAdvertise fad = Common2catManager.current.fad;

		Application.OpenURL(fad.LinkUrl);

		DataManager.ReportBcatsStatistics("FAD_LINK", 1, fad.No.ToString());
	}

	// 오늘 하루 보지 않기
	public void OnBtnNotToday()
	{
		DataManager.SetBool("FAD_OFF", true);
		// The time is stored in DateTime's current-culture text form, so whatever reads it back
		// must parse that same form.
		DataManager.SetString("FAD_TIME", System.DateTime.Now.ToString());

		OnBtnClose();
	}
}
