/*
 * Popup that shows each hero's love level as a percentage, drawn as five bar segments and a text
 * label. Start takes the dress shop items from the resource manager, fills every bar from the hero
 * data, and then builds a list of name arrays.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UILovePoint : HPopup {

	public static UILovePoint current = null;
	public static bool DEBUG_MODE = false;

	private DataManager.AppData m_appData = null;
	
	public GameObject[] LovePointBar;
	private List<string[]> lovePointComments;

	private List<string[]> lovePointNames = new List<string[]>();

    public Image BG;

    ItemShopItem[] items;

    void Awake()
    {
        m_appData = DataManager.shared().appData;
        current = this;
        InitCanvas();
        BG.sprite = ResManager.shared().LoadSprite("Bg_Love", 1).sprite;
    }

    void Start()
    {
        items = ResManager.shared().DressShopItems;
        SetLocalrize();
        ShowLovePoint();

        lovePointNames.Add( new string[]{"윤건우", "윤재수", "윤회장", "윤데레", "건우 오빠", "남친♥"});
		lovePointNames.Add( new string[]{"백윤성", "백노잼", "윤성 선배", "윤데레", "백스윗", "내편♥"});
		lovePointNames.Add( new string[]{"한재이", "뺀질이", "자몽이", "재이 오빠", "우주최강슈스", "영원한파트너♥"});
		lovePointNames.Add( new string[]{"문세준", "세준 선배", "만능세준", "문다정", "세준 오빠", "세주니♥"});
		lovePointNames.Add( new string[]{"정한빛", "레몬사탕", "피터 아빠", "한빛이", "울애기♥", "내새끼♥♥♥"});
    }

    void OnDestroy()
    {
        if (current == this)
        {
            current = null;
        }
    }

    void Update() {

    }

    void ShowLovePoint()
    {
        

        for(int i = 0;i < LovePointBar.Length; i++)
        {
            int val = lovePercent(i);
            for(int j = 0; j<items.Length; j++)
            {
                if(items[j].nHeroNo == i+1)
                {
                    if(DataManager.shared().appData.user.HasItem(items[j].nResNo))
                    {
                    }
                }
            }

            if (val >= 100)
            {
                val = 100;
            }
            // Each segment stands for 20 percent. For val 50, j=4 gives 2.5, j=3 gives 1.5 and j=2
            // gives 0.5, while smaller j give negative values. Unity clamps fillAmount to the
            // range 0 to 1, so the last two children are full, the third from last is half full,
            // and children 5 and 6 stay empty.
            for (int j = 0; j < 5; j++)
            {
                LovePointBar[i].transform.GetChild(j+5).GetComponent<Image>().fillAmount = (val - ((4-j) * 20)) / 20f;
            }
            // The label is a child named Text under the bar's parent, not under the bar itself.
            Transform text = LovePointBar[i].transform.parent.FindChild("Text");
            text.GetComponent<Text>().text = val + "%";
        }
    }

    public void OnBackBtn()
    {
        SuperView.current.PopPopup(true);
    }

    void SetLocalrize()
    {
        
    }

	int lovePercent(int n_hero)
	{
		int max = m_appData.resManager.HeroInfoItems[n_hero].nHappyEndPoint;
		// This local current hides the static field and holds the hero's love points; the bar
		// index is used directly as the hero index.
		int current = m_appData.game.GetLovePoint(n_hero, true);
		
		if(((float)current / max*100) >= 100)
		{
			return 100;
		}
		// The int cast cuts the ratio toward zero, so 37 of 120 points gives 30.83, which is shown
		// as 30.
		return (int)((float)current / max * 100);
	}
}
