/*
 * Popup listing missions, which are the gold-event entries numbered 15001 to 15999, each with
 * progress, target and state, and letting the user claim a reward. The target is the entry's
 * strExtra parsed as an integer; progress comes from the user data and is capped at the target.
 * Claims are kept locally through DataManager under a key per user and mission: daily missions
 * (event type 2) store the claim date and others a bool, so daily ones can be claimed again the
 * next day.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIMissionPopup : HPopup {
	private DataManager.AppData	m_appData;

	public Text m_textMissions;
	public Button m_btnClose;

	private List<GoldEventInfoItem> m_ltMissionItems = new List<GoldEventInfoItem>();
	private GoldEventInfoItem m_claimItem = null;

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
		// 미션 : 15001 ~ 15999
		GoldEventInfoItem[] items = ResManager.shared().GoldEventInfoItems;
		for (int i = 0; i < items.Length; i++)
		{
			if (items[i].nResNo >= 15001 && items[i].nResNo <= 15999)
			{
				m_ltMissionItems.Add(items[i]);
			}
		}

		UpdateView();
	}

	public void OnBtnClose()
	{
		SuperView.current.PopPopup(this);
	}

	private void UpdateView()
	{
		string strMissions = string.Empty;
		for (int i = 0; i < m_ltMissionItems.Count; i++)
		{
			GoldEventInfoItem item = m_ltMissionItems[i];
			int nCompleteCount = HString.ToAtoi(item.strExtra, 0);
			// Example: a target of 5 with a count of 7 shows 5/5 and READY.
			int nCurCount = Mathf.Min(m_appData.user.GetMissionCount(item.nResNo), nCompleteCount);

			string strState = "MISSION_STATE_PROGRESS";
			// DONE is checked first, so a claimed mission never shows READY even when it is
			// complete.
			if (IsReceived(item))
			{
				strState = "MISSION_STATE_DONE";
			}
			else if (nCurCount >= nCompleteCount)
			{
				strState = "MISSION_STATE_READY";
			}

			strMissions += i + ") " + item.strName + " " + nCurCount + "/" + nCompleteCount + " " + Language.GetString(strState) + "\n";
		}
		m_textMissions.text = strMissions;
	}

	// 일일 미션은 받은 날짜(yyyyMMdd), 그 외는 bool
	private string GetReceivedKey(GoldEventInfoItem a_item)
	{
		return "MISSION_RECEIVED_REWARD_" + m_appData.user.nUserNo + "_" + a_item.nResNo;
	}

	private bool IsReceived(GoldEventInfoItem a_item)
	{
		if (a_item.nEventType == 2)
		{
			// Equal only when the stored date is today; an empty or older date counts as not yet
			// claimed today.
			return DateTime.Now.ToString("yyyyMMdd").CompareTo(DataManager.GetString(GetReceivedKey(a_item), string.Empty)) == 0;
		}
		return DataManager.GetBool(GetReceivedKey(a_item), false);
	}

	public void OnBtnClaim(int a_nIndex)
	{
		GoldEventInfoItem item = m_ltMissionItems[a_nIndex];
		// Repeats the view's checks, against the uncapped count, so tapping an unready or already
		// claimed row does nothing.
		if (IsReceived(item) || m_appData.user.GetMissionCount(item.nResNo) < HString.ToAtoi(item.strExtra, 0))
		{
			return;
		}

		// Kept for the asynchronous result; a second claim before that result arrives replaces it.
		m_claimItem = item;
		AppManager.current.EventReward(item.nResNo, OnEventRewardResult);
	}

	void OnEventRewardResult(int a_nRcode, string a_strData)
	{
		// Codes 1 and 102 both mark the mission as claimed; any other code only refreshes the
		// view.
		if (a_nRcode == 1 || a_nRcode == 102)
		{
			if (m_claimItem.nEventType == 2)
			{
				DataManager.SetString(GetReceivedKey(m_claimItem), DateTime.Now.ToString("yyyyMMdd"));
			}
			else
			{
				DataManager.SetBool(GetReceivedKey(m_claimItem), true);
			}

			if (UILobby.current != null)
			{
				UILobby.current.UpdateMissionIcon();
			}
		}

		UpdateView();
	}
}
