/*
 * Shows a grid of ad buttons in a quit popup and offers a quit action. Start first copies the ad
 * list and its sprites from the Common2catManager on a scene object found by name, then rebuilds
 * the grid, so SetAd has to run before SetSaveList. Each button opens its ad's link and reports a
 * QAD_LINK statistic with the ad's number.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIQuitAdPopup : HPopup {
	private DataManager.AppData m_appData;

	public GameObject Item;
	public GameObject Scroll;

	List<FAdvertise> quitAds;
	List<FAdvertise> qad;
	Sprite[]				m_qadFileSprite;
	//------------------------------------------------------------------------------------
	// common functions
	//------------------------------------------------------------------------------------
	private void Awake()
	{
		m_appData = DataManager.shared().appData;

		InitCanvas();
	}

	void Start()
	{
		SetAd();
		OnInit();
	}

	private void OnInit()
	{
		SetSaveList();
	}

	void OnPopupShow()
	{
		if (SuperView.current.GetCurPopup() == this)
		{
			SetActiveIncludeChildren(true);
		}
	}

	public void OnPopupClosed()
	{
		SuperView.current.PopPopup(this);
	}

	public void SetSaveList()
	{
		// Existing cells are destroyed back to front before rebuilding; Unity defers Destroy to
		// the end of the frame.
		for (int n = Scroll.transform.childCount - 1; n >= 0; n--) {

			Destroy(Scroll.transform.GetChild(n).gameObject);

		}

		for (int i = 0; i < qad.Count; i++) {
			SaveDataItem tmp = new SaveDataItem ();

			// A fresh copy per iteration lets each click listener capture its own index instead of
			// the shared loop variable.
			int nSlotIndex = i;

			GameObject go = (GameObject)Instantiate (Item, Vector2.zero, Quaternion.identity);

			go.transform.SetParent (Scroll.transform);
			go.transform.localScale = new Vector2(1f,1f);
			// Cells sit in three columns 256 apart, starting at (256, -256); e.g. index 4 is
			// column 1, row 1, at (512, -512).
			go.transform.localPosition = new Vector2(	256 + (i % 3) * 256,
														-256 - (i / 3) * 256);
				
			//--- Image를 넣어준다.
			if(m_qadFileSprite[i] != null){
				go.transform.FindChild ("Image").GetComponent<Image> ().sprite = m_qadFileSprite[i];
			}

			//--- 이름 넣어준다.
			go.transform.FindChild ("Text").GetComponent<Text> ().text = qad[nSlotIndex].Name;

			go.GetComponent<Button> ().onClick.AddListener (delegate() {
				ShowURL(nSlotIndex);
			});
		}
	}

	private void SetAd()
	{

		qad = GameObject.Find("2CatsManager").GetComponent<Common2catManager>().qad;
		m_qadFileSprite = GameObject.Find("2CatsManager").GetComponent<Common2catManager>().m_qadFileSprite;
	}

	public void ClosePopup()
	{
		SuperView.current.PopPopup(this);
	}

	public void QuitGame()
	{
		NativeManager.CallBackButtonInMain();
	}

	public void ShowURL(int i)
	{
		if (qad[i] != null) 
		{
			Application.OpenURL(qad[i].LinkUrl);

			DataManager.ReportBcatsStatistics("QAD_LINK", 1, qad[i].No.ToString());
		}
	}
}
