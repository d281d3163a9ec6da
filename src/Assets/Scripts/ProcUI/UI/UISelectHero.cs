/*
 * Drives the hero selection screen: the chosen hero's index picks a saved HeroInfo, which decides
 * the button tints, the title text and what the start button does. Awake registers the instance in
 * the static current field and selects hero 0, so the screen always opens on the first hero.
 * OnStartBtn routes by the hero's current scene. The last scene opens the ending popup; scenes 6,
 * 12 and 16 open the date popup with a dressed avatar; scene 14 opens the event popup; any other
 * scene starts the game at once through StarGame. All view changes go through SuperView.current.
 */
using UnityEngine;
using UnityEngine.UI;
public class UISelectHero : HView {

    public static UISelectHero current;

    private DataManager.AppData m_appData;
    public SaveDataItem gameData;

    public UnityEngine.UI.Text TitleTxt;

    private int n_selectNum;

    public Button[] Btns;

    public GameObject EndingPopup;
    public GameObject DatePopup;
    public GameObject EventPopup;
    HeroInfo heroInfo;
    public Sprite[] HiddenSprites;
    public UnityEngine.UI.Image BG;
    void Awake () {
        m_appData = DataManager.shared().appData;
        gameData = m_appData.game;
        current = this;
        InitCanvas ();
        SelectHero(0);
        BG.sprite = ResManager.shared().LoadSprite("Hselect_bg", 1).sprite;
    }
	// Use this for initialization
	void Start () {
	}

    void OnDestroy () {
        if (current == this)
            current = null;
    }

    /// <summary>
    /// Treats the escape key like the back button and returns false.
    /// </summary>
    public override bool OnBtnEscape () {
        OnBackBtn();
        return false;
    }
	
	// Update is called once per frame
	void Update () {

    }

    public void OnBackBtn () {
        SuperView.current.PopView();
    }
    /// <summary>
    /// Popup button callback. Only button 0 acts: it silences effects and voice and closes the game
    /// view. This screen is closed on the next frame through PopView.
    /// </summary>
    public void GoLobby(int a_btnIndex, object a_objArg)
    {
        if (a_btnIndex == 0)
        {
            SoundManager.current.StopEffect();
            SoundManager.current.StopVoice();
            SuperView.current.PopView(UIGame.current);
            HProcManager.RunNextFrameOnMainThread(PopView, "none");
        }
    }

    public void PopView()
    {
        SuperView.current.PopView(this);
    }

    public void OnPlusBtn()
    {
        SuperView.current.PushBuyGoldPopup();
    }
    /// <summary>
    /// Tints the selected button white and the rest gray, then looks up the title text for the
    /// hero's current scene.
    /// </summary>
    private void SetHeroInfo()
    {
        for (int i = 0; i < Btns.Length; i++)
        {
            if (i == n_selectNum)
            {
                Btns[i].image.color = Color.white;
            }
            else
            {
                Btns[i].image.color = Color.gray;
            }
        }
        var episodeTextItems = ResManager.shared().EpisodeTextItems;
        for (int i = 0; i < episodeTextItems.Length; i++)
        {
            // Hero numbers in the text table are 1-based, so index 2 matches nHeroNo 3. The loop
            // breaks on the first match even when its nType is not 1, and in that case the title
            // is left unchanged.
            if (episodeTextItems[i].nHeroNo == n_selectNum + 1 && episodeTextItems[i].nEpisodeTextItemNo == heroInfo.nScene )
            {
                if(episodeTextItems[i].nType ==1){
                    TitleTxt.text = ResManager.shared().EpisodeTextItems[i].strText;
                }
                break;
            }
        }
        // For scene 1 the title always comes from the first text entry, overriding any match
        // above.
        if (heroInfo.nScene == 1)
        {
            TitleTxt.text = ResManager.shared().EpisodeTextItems[0].strText;
        }
        // The key is built as "SKIP_SCENE_5_5". Until that flag is saved as true, the fifth button
        // shows HiddenSprites[0].
        if (!DataManager.GetBool("SKIP_SCENE_" + 5 + "_" + 5, false))
        {
            Btns[4].image.sprite = HiddenSprites[0];
        }
        else
        {
            Btns[4].image.sprite = HiddenSprites[1];
        }
    }
    /// <summary>
    /// a_num is zero-based and must be a valid index for both HeroInfos and Btns.
    /// </summary>
    public void SelectHero(int a_num)
    {
        n_selectNum = a_num;
        heroInfo = m_appData.game.HeroInfos[n_selectNum];
        SetHeroInfo();
    }
    public static bool DEBUG_MODE = false;

    public void OnStartBtn()
    {
        int nScene = heroInfo.nScene;
        // Reaching the hero's nLastScene shows the ending popup instead of starting the game.
        if (nScene == m_appData.resManager.HeroInfoItems[n_selectNum].nLastScene)
        {
            EndingPopup.SetActive(true);
            EndingPopup.transform.FindChild("heart").GetComponent<Image>().fillAmount = lovePercent(heroInfo.nHeroNo - 1)/100f;
            // lovePercent already caps at 100, so the extra cap here never changes the value.
            EndingPopup.transform.FindChild("LovePoint").GetComponent<Text>().text = "호감도 " + (lovePercent(heroInfo.nHeroNo - 1) > 100?100: lovePercent(heroInfo.nHeroNo - 1)) + "%";
        }
        else if(nScene==6 || nScene==16 || nScene==12){
            DatePopup.SetActive(true);
            switch (nScene)
            {
                case 6:
                    DatePopup.transform.FindChild("Okay").GetComponent<Text>().text = "필요 마력 : 30%";
                    break;
                case 12:
                    DatePopup.transform.FindChild("Okay").GetComponent<Text>().text = "필요 마력 : 60%";
                    break;
                case 16:
                    DatePopup.transform.FindChild("Okay").GetComponent<Text>().text = "필요 마력 : 90%";
                    break;
                default:
                    break;
            }
            DatePopup.transform.FindChild("Now").GetComponent<Text>().text = "현재 마력 : " + m_appData.game.GetAtrractionPoint(true) + "%";
            // The sprite names below are built from this prefix, for example "a4_1" and "a_body5".
            string prefix = 'a'.ToString();
            // Maps the equipped item id to a body sprite number. Ids above 31000 become id − 31000
            // + 3, so 31002 gives 5. 30004 gives 9. Other non-zero ids become id − 30000, so 30002
            // gives 2. Id 0 keeps 0.
            int n_index = m_appData.game.nPlayerItem[0];
            ResManager.LoadSpriteItem sel = ResManager.shared().LoadSprite(prefix+"4_1", 1);
            if(m_appData.game.nPlayerItem[0] > 31000){
                n_index = m_appData.game.nPlayerItem[0] - 31000 + 3;
            }else if(m_appData.game.nPlayerItem[0] == 30004){
                n_index = 9;
            }else if(m_appData.game.nPlayerItem[0] != 0){
                n_index = m_appData.game.nPlayerItem[0] - 30000;
            }
            ResManager.LoadSpriteItem sel_body = ResManager.shared().LoadSprite(prefix+"_body" + (n_index), 1);
            // If either sprite fails to load, the date popup stays open with its avatar left as it
            // was.
            if (sel == null || sel_body== null)
                return;
            // Child 1 of the avatar holds the face sprite and child 0 holds the body. Both are
            // scaled by the same actor scale and placed at their sprite's rcPos.
            Transform avatar = DatePopup.transform.FindChild("Avatar").GetChild(0);
            avatar.GetChild(1).localScale = new Vector3(m_appData.appValue.fSprRenScaleActor, m_appData.appValue.fSprRenScaleActor, m_appData.appValue.fSprRenScaleActor);
            avatar.GetChild(1).GetComponent<Image>().sprite = sel.sprite;
            avatar.GetChild(1).GetComponent<Image>().SetNativeSize();
            avatar.GetChild(1).transform.localPosition = new Vector2(sel.rcPos.x, sel.rcPos.y);

            avatar.GetChild(0).transform.localScale = new Vector3(m_appData.appValue.fSprRenScaleActor, m_appData.appValue.fSprRenScaleActor, m_appData.appValue.fSprRenScaleActor);
            avatar.GetChild(0).GetComponent<Image>().sprite = sel_body.sprite;
            avatar.GetChild(0).GetComponent<Image>().SetNativeSize();
            avatar.GetChild(0).transform.localPosition = new Vector2(sel_body.rcPos.x, sel_body.rcPos.y);
            // Builds a 50-frame face animation. Frames 1 and 4 use "4_2", frames 2 and 3 use
            // "4_3", and every other frame uses "4_1".
            avatar.GetChild(1).GetComponent<HFrameAnimation>().SpriteImages = new Sprite[50];
            for (int i = 0; i < 50; i++)
            {
                if (i == 1 || i == 4)
                {
                    avatar.GetChild(1).GetComponent<HFrameAnimation>().SpriteImages[i] = ResManager.shared().LoadSprite(prefix +"4_2", 0).sprite;
                }
                else if (i == 2 || i == 3)
                {
                    avatar.GetChild(1).GetComponent<HFrameAnimation>().SpriteImages[i] = ResManager.shared().LoadSprite(prefix+ "4_3", 0).sprite;
                }
                else
                {
                    avatar.GetChild(1).GetComponent<HFrameAnimation>().SpriteImages[i] = ResManager.shared().LoadSprite(prefix +"4_1", 0).sprite;
                }
            }
        }
        else if( nScene == 14){
            EventPopup.SetActive(true);
            EventPopup.transform.FindChild("Text").GetComponent<Text>().text = Language.GetString("HERO_"+(n_selectNum+1)+"_NAME")+"와 커플룩을 입고\n이야기를 진행하시겠습니까?";
        }
        else
        {
            StarGame();
        }
    }
    /// <summary>
    /// Stores the 1-based hero index and clears the replay flag. It then saves before pushing the
    /// game view and closing this screen.
    /// </summary>
    public void StarGame()
    {
        m_appData.game.isReplay = false;
        m_appData.game.nHeroIndex = n_selectNum + 1;
        m_appData.game.SaveData(false);
        SuperView.current.PushGameView();
        SuperView.current.PopView(this);
    }
    public void UseCoupleItem(){
        SuperView.current.PushDateView();
        SuperView.current.PopView(this);
    }

    /// <summary>
    /// n_hero is zero-based. The result is the love points as a truncated percentage of the
    /// happy-end points, capped at 100. For example, 45 of 60 gives 75, and 80 of 60 gives 133,
    /// which is capped to 100.
    /// </summary>
    private int lovePercent(int n_hero)
    {
        int total = m_appData.resManager.HeroInfoItems[n_hero].nHappyEndPoint;
        int now = m_appData.game.GetLovePoint(n_hero);
        if((int)(((float)now / (float)total) * 100) >=100)
        {
            return 100;
        }
        else{
            return (int)(((float)now / (float)total) * 100);
        }
    }
}
