/*
 * Runs the lobby screen. Awake and Start load shared app data, and Start shows either the
 * attendance popup or the FAD popup; OnViewVisible later repeats the refresh one frame after the
 * view returns. UpdateView is the central refresh: it recomputes attraction from owned items,
 * applies the folder and balloon toggles, resets the dress shop to slot 1, redraws the avatar, and
 * updates the gift and mission badges. The dress purchase runs in order: SetItem picks
 * currentItem, BuyDeress shows a confirm popup carrying its resource number, OnBuyPopupResult
 * stores selectItem and calls BuyItem, and OnBuyItemResponse equips the item through UseDress on
 * success. Update rotates the balloon text every ten seconds.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class UILobby : HView {
    /// <summary>
    /// Set in Awake and cleared in OnDestroy only while it still points to this instance, so
    /// destroying an older lobby leaves a newer one registered.
    /// </summary>
    public static UILobby current = null;
    public static bool DEBUG_MODE = false;

    private DataManager.AppData m_appData = null;

    public GameObject ShopObject;
    public Image ShopItemImage;
    private int n_itemIndex = 0;
    public Text ItemText;
    public GameObject BuyBtn;
    public GameObject WearBtn;
    ItemShopItem currentItem = null;
    ItemShopItem[] items;
    int n_maxItem = 3;
    public GameObject BalloonOpened;
    public GameObject BalloonClosed;
    public Text BaloonText;
    bool m_bBalloonOpened = true;

    /// <summary>
    /// Update adds frame time to m_fBubbleChangeTimeCur; once it reaches this interval the timer
    /// goes back to zero and a new random message is shown.
    /// </summary>
    float m_fBubbleChangeInterval = 10f;
    float m_fBubbleChangeTimeCur = 0f;

    ItemShopItem selectItem;
    public Text UserMessage = null;

    public Image playerPointBar;
    public Text UserPoint;
    public Text UserPointText;
    public GameObject StandingObj;

    public Button HiddenBtn;
    public GameObject HiddenStoryBtn;
    public GameObject DateBtn;
    public GameObject StartBtn;
    public GameObject[] ObjFolder;

    bool m_isShop = false;

    int m_nSelectedCharaNum = 0;

    public GameObject FADPopup;
    GameObject fasPopup = null;

    int currentNum = 0;

    public Image BG;

    public GameObject GiftChekIcon;
    public Text GiftNum;


    public GameObject MissionIcon;
    /// <summary>
    /// Holds the resource number between the confirm popup and the purchase response, so the share
    /// popup knows what was bought; it is reset to 0 after every response.
    /// </summary>
    int m_nBuyingItemResNo = 0;
    int m_nTmpIndex = 0;

    int m_nPlayedVoiceNum = -1;

    void Awake() {
        m_appData = DataManager.shared().appData;
        items = ResManager.shared().DressShopItems;
        current = this;
        InitCanvas();
        // Fills the balloon before the first frame, so it is not empty until the ten-second timer
        // first fires.
        OnUpdateBubbleMessage();
    }

    void Start() {
        SetLocalrize();

        m_nSelectedCharaNum = m_appData.game.nHeroIndex;
        UpdateView();

        // A pending attendance list takes priority over the FAD popup. The list is handed to the
        // new popup by SendMessage, then replaced with an empty list and saved, so the same
        // entries are not shown again.
        if (m_appData.user.Attlist.Count > 0)
        {
            SuperView.current.PushAttPopup();
            GameObject.Find("UIPopupAttendance(Clone)").SendMessage("SetList", m_appData.user.Attlist);
            
            DataManager.SetInt("DAILYMISSON_NOW", 0);
            m_appData.user.Attlist = new List<AttendanceItem>();
      
            m_appData.user.SaveData();
            GiftChekIcon.SetActive(true);
            // Overrides the text UpdateView just wrote with one more than the stored count, e.g. 2
            // stored shows 3; a later UpdateGiftIcon writes the stored count again.
            GiftNum.text = (m_appData.user.nUserGiftCount + 1).ToString();
        }
        else if (m_appData.appValue.bUseFad && HUtil.IsConnectedInternet())
        {
            // The first visit records FAD_TIME. If a stored FAD_TIME falls on another calendar
            // day, FAD_OFF is cleared; FAD_TIME is not rewritten in that branch.
            if (DataManager.GetString("FAD_TIME", string.Empty) == string.Empty)
            {
                DataManager.SetString("FAD_TIME", DateTime.Now.ToString());
            }
            else if (DateTime.Parse(DataManager.GetString("FAD_TIME", string.Empty)).Date != DateTime.Now.Date)
            {
                DataManager.SetBool("FAD_OFF", false);
            }
            Debug.Log(DataManager.GetBool("FAD_OFF", false));
            // The popup needs FAD_OFF false and FAD_ON true; clearing FAD_ON afterwards allows one
            // popup each time FAD_ON is set again.
            if (!DataManager.GetBool("FAD_OFF", false) && DataManager.GetBool("FAD_ON", false))
            {
                SuperView.current.PushFADPopup();
                DataManager.SetBool("FAD_ON", false);
            }
        }
        SoundManager.current.PlayMainBGM();
    }

    void OnDestroy() {
        if (current == this) {
            current = null;
        }
    }

    public override void OnViewVisible()
    {
        NativeManager.CallCheckIabInventory();
        SoundManager.current.PlayMainBGM();
        SoundManager.current.StopVoice();
        SoundManager.current.StopEffect();

        // Defers the refresh by one frame through HProcManager instead of refreshing within this
        // callback.
        HProcManager.RunNextFrameOnMainThread(OnProcViewVisible, "none", 1);
        
    }

    void OnProcViewVisible() {
        UpdateView();
        OnUpdateBubbleMessage();
    }

    void Update() {
        m_fBubbleChangeTimeCur += Time.deltaTime;
        if (m_fBubbleChangeTimeCur >= m_fBubbleChangeInterval) {
            m_fBubbleChangeTimeCur = 0f;
            OnUpdateBubbleMessage();
        }
    }

    /// <summary>
    /// Adds nAttraction for every owned item whose nHeroNo is 0, e.g. owned items worth 10 and 15
    /// give 25. The total is stored and saved, shown as "25%", and fills the bar to 0.25.
    /// </summary>
    public void UpdateView() {
        int val = 0;
        for(int i=0; i< items.Length; i++)
        {
            if(items[i].nHeroNo==0)
            {
                if(DataManager.shared().appData.user.HasItem(items[i].nResNo))
                {
                    val += items[i].nAttraction;
                }
            }
        }
        m_appData.game.SetAtrractionPoint(val);
        m_appData.game.SaveData(false);

        UserPointText.text = m_appData.game.GetAtrractionPoint(true) + "%";
        playerPointBar.fillAmount = m_appData.game.GetAtrractionPoint(true)/100f;


        if(m_appData.game.nHeroIndex < 1)
        {
            m_nSelectedCharaNum = 0;
        }

        BalloonOpened.SetActive(m_bBalloonOpened);
        BalloonClosed.SetActive(!m_bBalloonOpened);

        bool isLobbyFolder = DataManager.GetBool("SHOW_LOBBY_FOLDER", false);
        if(isLobbyFolder)
        {
            ObjFolder[0].SetActive(false);
            ObjFolder[1].SetActive(true);
        }
        else
        {
            ObjFolder[0].SetActive(true);
            ObjFolder[1].SetActive(false);
        }

        // Every refresh returns the shop to slot 1, which clears currentItem.
        SetItem(1);

        StandingObj.GetComponent<PreviewActor>().SetAvatar(0, 4, true);

        // Takes the app data reference again from DataManager after the avatar is set.
        m_appData = DataManager.shared().appData;
        UpdateGiftIcon();
        UpdateMissionIcon();
    }

    void OnUpdateBubbleMessage() {
        // Random.Range with int bounds excludes the maximum, so any index of the array can be
        // picked; the array must not be empty.
        string strMsg = m_appData.appValue.strLobbyBubbleMessages[UnityEngine.Random.Range(0, m_appData.appValue.strLobbyBubbleMessages.Length)];
        BaloonText.text = strMsg;
    }

    public void OnBtnShowFolder()
    {
        DataManager.SetBool("SHOW_LOBBY_FOLDER", true);
        UpdateView();
    }

    public void OnBtnHideFolder()
    {
        DataManager.SetBool("SHOW_LOBBY_FOLDER", false);
        UpdateView();
    }

    /// <summary>
    /// Passes currentItem.nResNo as the popup argument, so a slot other than 1 must be selected;
    /// slot 1 leaves currentItem null.
    /// </summary>
    public void BuyDeress()
    {
        SuperView.current.PushPopupAlert(Language.GetString("BUY_CONFIRM_MESSAGE"), OnBuyPopupResult,
                                         Language.GetString("POPUP_OK"), Language.GetString("POPUP_CANCEL"),
                                         currentItem.nResNo);
    }

    /// <summary>
    /// Button index 0 is the confirm button. The loop scans every shop item, so if resource numbers
    /// repeat, the last match becomes selectItem.
    /// </summary>
    void OnBuyPopupResult(int a_nButtonIndex, object a_objArg) {
        if (a_nButtonIndex == 0) {
            int a_nResNo = (int)a_objArg;
            m_nBuyingItemResNo = a_nResNo;

            for (int i = 0; i < ResManager.shared().DressShopItems.Length; i++)
            {
                if(ResManager.shared().DressShopItems[i].nResNo == a_nResNo)
                {
                    selectItem = ResManager.shared().DressShopItems[i];
                }
            }

            AppManager.current.BuyItem(a_nResNo, 2, 
                                       OnBuyItemResponse, false, false);
        }
    }

    void OnBuyItemResponse(int a_nRcode, string a_strData) {
        
        // Any other result code only clears m_nBuyingItemResNo and equips nothing.
        if (a_nRcode == 1 || a_nRcode == 102)//구매성공
        {
            UseDress();
            SuperView.current.PushShareEventItemPopup(m_nBuyingItemResNo);
            
        }
        m_nBuyingItemResNo = 0;
    }

    /// <summary>
    /// Uses currentItem, or selectItem when currentItem is null. The item's resource number goes
    /// into nPlayerItem[0], is saved, and the avatar is redrawn. With neither item set it unequips.
    /// selectItem is always cleared and the current slot redrawn.
    /// </summary>
    public void UseDress()
    {
        if(selectItem!=null || currentItem!=null)
        {
            if(currentItem == null)
            {
                currentItem = selectItem;
            }
            m_appData.game.nPlayerItem[0] = currentItem.nResNo;
            SoundManager.current.PlayDressEffect();
            m_appData.game.SaveData(true);
            StandingObj.GetComponent<PreviewActor>().SetAvatar(0, 4, true);
        }
        else
        {
            UnUseDress();
        }
        selectItem = null;
        SetItem(currentNum);
    }

    /// <summary>
    /// Resource number 0 in nPlayerItem[0] means no dress is worn; the data is saved and the avatar
    /// and slot are refreshed.
    /// </summary>
    public void UnUseDress()
    {
        m_appData.game.nPlayerItem[0] = 0;
        m_appData.game.SaveData(true);
        StandingObj.GetComponent<PreviewActor>().SetAvatar(0, 4, true);
        SetItem(currentNum);
     
    }

    /// <summary>
    /// Slot 1 is the built-in uniform: fixed label, Wear button only, currentItem null. Any other
    /// slot looks up resource number 30000 + (a_num - 1), e.g. slot 3 gives 30002. With no match,
    /// currentItem keeps its earlier value. Owned items show Wear; otherwise Buy shows the price.
    /// </summary>
    public void SetItem(int a_num)
    {
        if(a_num==1)
        {
            WearBtn.SetActive(true);
            BuyBtn.SetActive(false);
            ItemText.text = "마법학교 교복";
            currentItem = null;
        }
        else
        {
            for (int i = 0; i < items.Length; i++)
            {
                if(items[i].nResNo == (30000+(a_num-1)))
                {
                    currentItem = items[i];
                }
            }
            ItemText.text = currentItem.strName;
            if (DataManager.shared().appData.user.HasItem(currentItem.nResNo))
            {
                BuyBtn.SetActive(false);
                WearBtn.SetActive(true);
            }
            else
            {
                BuyBtn.SetActive(true);
                BuyBtn.GetComponentInChildren<Text>().text = currentItem.nPrice.ToString();
                WearBtn.SetActive(false);
            }
        }
        currentNum = a_num;
    }


    /// <summary>
    /// nHeroIndex is 1-based and 0 means no hero, e.g. index 2 reads HeroInfos[1]. If that hero's
    /// scene has passed its last scene, the player is asked to restart; otherwise hero selection
    /// opens with isReplay cleared.
    /// </summary>
    public void OnStart() {
        if (m_appData.game.nHeroIndex != 0 && m_appData.game.HeroInfos[m_appData.game.nHeroIndex - 1].nScene >
            m_appData.resManager.HeroInfoItems[m_appData.game.nHeroIndex - 1].nLastScene)
        {
            SuperView.current.PushPopupAlert(Language.GetString("START_POPUP_MESSAGE"), ResetStart,
                                             Language.GetString("POPUP_OK"), Language.GetString("POPUP_CANCEL"), null);
        }
        else
        {
            m_appData.game.isReplay = false;
            SuperView.current.PushSelectHeroView();
        }
    }

    /// <summary>
    /// On confirm, only the current hero's progress is reset; the game view is pushed on the next
    /// frame.
    /// </summary>
    void ResetStart(int a_btnIndex, object a_objArg) {
        if (a_btnIndex == 0) {
            m_appData.game.HeroInfos[m_appData.game.nHeroIndex-1].Reset();
            HProcManager.RunNextFrameOnMainThread(PushGameView, "none", 1);
        }
    }

    void PushGameView() {
        SuperView.current.PushGameView(null);
    }

    public void ShowCallView()
    {
    }
    public void ShowLovePointView()
    {
        SuperView.current.PushLovePointView();
    }

    public void ShowDiceView()
    {
    }
    public void ShowMissionPopup()
    {
        SuperView.current.PushMissionPopup();
    }
    public void ShowGiftPopup()
    {
        SuperView.current.PushGiftPopup();
    }

    public void ShowPackageAdPopup()
    {
        SuperView.current.PushPackagePopup(0);
    }

    public void ChangeTip() {
       
    }

    public void OnTipBtn() {

    }

    public void OnGoldBtn() {
        SuperView.current.PushBuyGoldPopup();
    }

    public void OnMsgBtn() {
        SuperView.current.PushBuyGoldPopup();
    }

    public void OnCardEventBtn() {
        
    }

    /// <summary>
    /// Frees unused assets and the resource cache before the view is popped.
    /// </summary>
    public void OnBackBtn() {
        Resources.UnloadUnusedAssets();
        ResManager.shared().ClearCache(false);
        SuperView.current.PopView(this, true);
    }

    /// <summary>
    /// Both balloon buttons only flip the flag; UpdateView applies it to the open and closed
    /// objects.
    /// </summary>
    public void OnCloseBalloonBtn() {
        m_bBalloonOpened = false;
        UpdateView();
    }

    public void OnOpenBalloonBtn() {
        m_bBalloonOpened = true;
        UpdateView();
    }

    /// <summary>
    /// Returns true only when GetGoldEventItem finds each of the two ids in ids; a_nEventIds is not
    /// read.
    /// </summary>
    bool IsValidEventValid(int[] a_nEventIds) {
        int[] ids = { 3028, 3029 };
        for (int i = 0; i < ids.Length; i++) {
            if (m_appData.resManager.GetGoldEventItem(ids[i]) == null) {
                return false;
            }
        }
        return true;
    }

    void SetLocalrize() {
        
    }

    public void OnBtnEvent()
    {

    }

    public void OnDateBtn()
    {
        SuperView.current.PushDateView();
    }

    public void OnHeroBtn()
    {
        SuperView.current.PushHeroView(0);
    }

    public void UpdateGiftIcon()
    {
        // The badge is visible only for a positive count; the number is set either way.
        GiftChekIcon.SetActive(m_appData.user.nUserGiftCount > 0);
        GiftNum.text = m_appData.user.nUserGiftCount.ToString();
    }

    /// <summary>
    /// Reused across calls and rebuilt from scratch at the start of each UpdateMissionIcon.
    /// </summary>
    List<GoldEventInfoItem> m_ltMissionItems = new List<GoldEventInfoItem>();
    /// <summary>
    /// Counts missions ready to claim. Only gold events numbered 15001 to 15999 inclusive are used,
    /// each getting a fresh objArgs array. The target is parsed from strExtra and defaults to 0, so
    /// an unparsable target counts as reached.
    /// </summary>
    public void UpdateMissionIcon()
    {
        int nMissionIdMin = 15001;
        int nMissionIdMax = 15999;

        m_ltMissionItems.Clear();
        GoldEventInfoItem[] items = ResManager.shared().GoldEventInfoItems;
        for (int i = 0; i < items.Length; i++)
        {
            if (items[i].nResNo >= nMissionIdMin && items[i].nResNo <= nMissionIdMax) {
                m_ltMissionItems.Add(items[i]);
            }
        }

        int nMissionCompleteCount = 0;
        for (int i = 0; i < m_ltMissionItems.Count; i++) {

            GoldEventInfoItem item = m_ltMissionItems[i];
            item.objArgs = new object[2];

            int nCurCount = m_appData.user.GetMissionCount(item.nResNo);
            int nCompleteCount = HString.ToAtoi(item.strExtra, 0);

            // Type 2 missions are daily: claimable when progress meets the target and the stored
            // claim date differs from today's yyyyMMdd string. Others stay claimable once reached
            // until the claim flag is set. E.g. target "5" and progress 7 count once.
            if (item.nEventType == 2)
            {
                if (DateTime.Now.ToString("yyyyMMdd").CompareTo(DataManager.GetString("MISSION_RECEIVED_REWARD_" + m_appData.user.nUserNo + "_" + item.nResNo, string.Empty)) != 0)
                {
                    if (nCurCount >= nCompleteCount)
                    {
                        nCurCount = nCompleteCount;
                        nMissionCompleteCount++;
                    }
                }
            }
            else
            {
                if (nCurCount >= nCompleteCount)
                {
                    nCurCount = nCompleteCount;

                    if (!DataManager.GetBool("MISSION_RECEIVED_REWARD_" + m_appData.user.nUserNo + "_" + item.nResNo, false))
                    {
                        nMissionCompleteCount++;
                    }
                }
            }

            
        }

        // The number is set even while the icon is hidden; the icon shows only when at least one
        // mission is claimable.
        MissionIcon.GetComponentInChildren<Text>(true).text = nMissionCompleteCount.ToString();
        MissionIcon.SetActive(nMissionCompleteCount > 0);
    }
}
