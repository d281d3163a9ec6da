/*
 * Runs the attendance popup. SetList takes the attendance entries, sets each reward slot's icon
 * and amount, marks the days already passed, and starts GetReward. GetReward marks and animates
 * today's slot, reports day 10 to the mission count, and after one second spawns a toast carrying
 * the last entry. OkBtn closes the popup and uses the saved FAD_TIME and FAD_OFF values to decide
 * whether to push the FAD popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

public class UIAttendancePopup : HPopup
{
    /// <summary>
    /// Holds one slot per day. SetList reads a_attList[i] for every slot, so the list needs at
    /// least this many entries.
    /// </summary>
    public GameObject[] Rewards;
    public Sprite[] RewardIcons;

	int nowDay;

    public GameObject ImgToastItem;

    List<AttendanceItem> m_attList;

    DataManager.AppData m_appData;

    void Awake() {
        m_appData = DataManager.shared().appData;
        InitCanvas();
    }

	void Start ()
	{
        OnInit();
        GetReward();
	}


    void OnInit()
    {

    }
	// Update is called once per frame
	void Update () {
	    
	}
    void SetList(List<AttendanceItem> a_attList)
    {
        this.m_attList = a_attList;
        for (int i = 0; i < Rewards.Length; i++)
        {
            // Every mark starts fully transparent and is made opaque further down for past days.
            Rewards[i].transform.FindChild("Mark").GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);

            string[] type = a_attList[i].ItemType.Split(',');
            Debug.Log("type.Length : " + type.Length);
            if (a_attList[i].ItemType.Contains(","))
            {
                for (int j = 0; j < type.Length; j++)
                {                    
                    // Codes map to icons as 0→0, 1→1, 2→3 and 10→2. Any other code leaves the
                    // slot's image unchanged, and a non-numeric code makes int.Parse throw.
                    switch (int.Parse(type[j]))
                    {
                        case 0:                            
                            Rewards[i].transform.FindChild("Image").GetComponent<Image>().sprite = RewardIcons[0];
                            Debug.Log("0번 아이템");
                            break;
                        case 1:
                            Rewards[i].transform.FindChild("Image").GetComponent<Image>().sprite = RewardIcons[1];
                            Debug.Log("1번 아이템");
                            break;
                        case 2:
                            Rewards[i].transform.FindChild("Image").GetComponent<Image>().sprite = RewardIcons[3];
                            Debug.Log("2번 아이템");
                            break;
                        case 10:
                            Rewards[i].transform.FindChild("Image").GetComponent<Image>().sprite = RewardIcons[2];
                            Debug.Log("3번 아이템");
                            break;
                    }
                }
            }
            else
            {
                switch (int.Parse(a_attList[i].ItemType))
                {
                    case 0:
                        Rewards[i].transform.FindChild("Image").GetComponent<Image>().sprite = RewardIcons[0];
                        Debug.Log("0번 아이템");
                        break;
                    case 1:
                        Rewards[i].transform.FindChild("Image").GetComponent<Image>().sprite = RewardIcons[1];
                        Debug.Log("1번 아이템");
                        break;
                    case 2:
                        Rewards[i].transform.FindChild("Image").GetComponent<Image>().sprite = RewardIcons[3];
                        Debug.Log("2번 아이템");
                        break;
                    case 10:
                        Rewards[i].transform.FindChild("Image").GetComponent<Image>().sprite = RewardIcons[2];
                        Debug.Log("3번 아이템");
                        break;
                }
            }

            // A slot with several codes ends on icon 2 whatever they are; "0,1" sets icon 0, then
            // icon 1, then icon 2.
            if (type.Length > 1)
            {
                Rewards[i].transform.FindChild("Image").GetComponent<Image>().sprite = RewardIcons[2];
            }
            Rewards[i].transform.FindChild("Text").GetComponent<Text>().text = a_attList[i].Amount;
        }

        

        // The last entry's Day is today. Slots 0 to nowDay-2 are marked at once, so day 3 marks
        // slots 0 and 1 and leaves slot 2 for GetReward.
        nowDay = a_attList[a_attList.Count - 1].Day;

        for (int day = 0; day < nowDay - 1; day++)
        {
            Rewards[day].transform.FindChild("Mark").GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
        }

        StartCoroutine("GetReward");
    }

    IEnumerator GetReward()
    {
        // On day 10, the ten-day attendance mission id is passed to PlusMissionCount.
        if (nowDay == 10)
            DataManager.shared().appData.user.PlusMissionCount(UserData.MISSION_ATT_10_DAY);
        
        // nowDay indexes today's slot, so it must be between 1 and Rewards.Length.
        Transform mark = Rewards[nowDay - 1].transform.FindChild("Mark");
        mark.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
        mark.GetComponent<HScaleAnimation>().AddScaleAnimation(0.1f, 0.1f, 1.2f, 0.2f, 0);
        mark.GetComponent<HScaleAnimation>().AddScaleAnimation(1.2f, 1.2f, 1.0f, 0.1f, 0);

        // One second after the mark, the toast appears under the popup's UI/Canvas at (0, 200) and
        // receives the last attendance entry through SetMSG.
        yield return new WaitForSeconds(1.0f);
        GameObject toast = GameObject.Instantiate(ImgToastItem);
        toast.transform.SetParent(transform.FindChild("UI").FindChild("Canvas"));
        toast.transform.localScale = Vector2.one;
        toast.transform.localPosition = new Vector2(0, 200);
        toast.SendMessage("SetMSG", m_attList[m_attList.Count - 1]);
    }

    public void OkBtn()
    {
        #region FAD_POPUP
        SuperView.current.PopPopup();
        // The ad check runs only when bUseFad is set and an internet connection is reported.
        // FAD_TIME is written only while it is empty, so later days are compared against the first
        // stored time.
        if (m_appData.appValue.bUseFad && HUtil.IsConnectedInternet()) { 
        if (DataManager.GetString("FAD_TIME", string.Empty) == string.Empty)
        {
            DataManager.SetString("FAD_TIME", DateTime.Now.ToString());
        }// 저장해담에 저장된 시간을 가져왔는데 일치하지 않으면 FAD_OFF를 초기화하여 다시 광고가 뜨도록한다.
        else if (DateTime.Parse(DataManager.GetString("FAD_TIME", string.Empty)).Date != DateTime.Now.Date)
        {
            DataManager.SetBool("FAD_OFF", false);
        }

        Debug.Log(DataManager.GetBool("FAD_OFF", false));
        // FAD_OFF defaults to false, so the FAD popup is pushed when no value has been saved.
        if (!DataManager.GetBool("FAD_OFF", false))
            SuperView.current.PushFADPopup();
        }
        #endregion
    }
}

/// <summary>
/// One day's attendance reward: Day is the day number, ItemType is one item code or a
/// comma-separated list of codes, and Amount is the text shown under the icon.
/// </summary>
[Serializable]
public class AttendanceItem
{
    public int Day;
    public string ItemType;
    public string Amount;
    public string Extra;
}
