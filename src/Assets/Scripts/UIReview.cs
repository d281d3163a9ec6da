/*
 * Review prompt popup that registers itself as UIReview.current while it exists and opens the app
 * store page for the running platform. OnDestroy clears current only while it still points at this
 * instance, so a newer instance is not unset. The review button picks the Android or iOS market
 * URL according to DataManager.bIsAndroid.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class UIReview : HPopup {
	private DataManager.AppData	m_appData;
	public static UIReview current = null;
	//------------------------------------------------------------------------------------
	// common functions
	//------------------------------------------------------------------------------------
	private void Awake()
	{
		m_appData = DataManager.shared().appData;

		current = this;

		InitCanvas();

		SetAvatar(m_appData.game.nHeroIndex);
	}

	void Start()
	{
		OnInit();
	}

	private void OnInit()
	{
		UpdateView();
	}

	void OnDestroy()
	{
		if (current == this)
		{
			current = null;
		}
	}

	public void OnBtnClose()
	{
		SuperView.current.PopPopup(this);
	}

	public void OnBtnReview()
	{
		Application.OpenURL(DataManager.bIsAndroid ? m_appData.appValue.strMarketUrlAnd : m_appData.appValue.strMarketUrlIos);
	}

	private void UpdateView()
	{
		SetLocalrize();
	}

	private void SetLocalrize()
	{
	}

	private void SetAvatar(int m_selectCharaNum)
	{


	}
}
