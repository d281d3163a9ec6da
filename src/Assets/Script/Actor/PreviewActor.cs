/*
 * Sets up a five-layer character preview and fills it with sprites chosen from saved game data.
 * SetSprite finds the Front, Body, Face, Item1 and Item2 child renderers, caches them and scales
 * each one by the app's actor scale. SetAvatar builds resource keys from the character number, the
 * face number and the saved clothing and item state, loads them through ResManager, and places
 * each sprite at its rcPos divided by 100. PrepareAvatar is static and builds the same kinds of
 * keys to pass to ResManager.PrepareSprite with a use-line value, without touching any renderer.
 */
using UnityEngine;
using UnityEngine.UI;

public class PreviewActor : MonoBehaviour {

	// Use this for initialization
	void Awake () {
        SetSprite();
	}

	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	    
	}

    /// <summary>
    /// Also acts as the sign that SetSprite has run; SetAvatar checks it for null before using the
    /// cached renderers.
    /// </summary>
    DataManager.AppData m_appData;

    float scale;
    SpriteRenderer front, body, face, item1sprite, item2sprite;
    /// <summary>
    /// Each lookup expects a child with exactly that name holding a SpriteRenderer. All three axes
    /// get the same value, so a scale of 0.8 gives (0.8, 0.8, 0.8).
    /// </summary>
    private void SetSprite()
    {
        m_appData = DataManager.shared().appData;
        scale = m_appData.appValue.fSprRenScaleActor;
        front = transform.FindChild("Front").GetComponent<SpriteRenderer>();
        item2sprite = transform.FindChild("Item2").GetComponent<SpriteRenderer>();
        item1sprite = transform.FindChild("Item1").GetComponent<SpriteRenderer>();
        body = transform.FindChild("Body").GetComponent<SpriteRenderer>();
        face = transform.FindChild("Face").GetComponent<SpriteRenderer>();

        front.transform.localScale = new Vector3(scale, scale, scale);
        body.transform.localScale = new Vector3(scale, scale, scale);
        face.transform.localScale = new Vector3(scale, scale, scale);
        item1sprite.transform.localScale = new Vector3(scale, scale, scale);
        item2sprite.transform.localScale = new Vector3(scale, scale, scale);
    }
	/// <summary>
    /// 주인공은 0 동료는 1~5까지 6과그 이상은 병원 특수캐릭터
    /// -1이면 끄기
	/// </summary>
    /// <param name="a_num"></param>
    public void SetAvatar(int a_num, int a_face = 4, bool isFaceEqual = true)
    {
        // Lets SetAvatar be called before Awake has run, since SetSprite fills the renderer fields
        // used below.
        if (m_appData == null)
            SetSprite();
        
        // Numbers above 1008 return at once and leave every renderer as it was.
        if (a_num > 1008)
            return;

        // A negative number clears all five layers, so the preview shows nothing.
        if (a_num < 0)
        {
            front.sprite = null;
            item2sprite.sprite = null;
            item1sprite.sprite = null;
            body.sprite = null;
            face.sprite = null;
            return;
        }
        
        // A face number of zero or less falls back to 4, the same value as the default.
        if (a_face < 1)
            a_face = 4;
        // The key prefix is one letter counted from 'a': 0 gives "a", 5 gives "f" and 6 gives "g".
        string partNum = ((char)('a' + a_num)).ToString();

        int bodyNum = 0;
        ResManager.LoadSpriteItem Item_body = null;

        // For the player, the body index comes from the first saved player item: 31002 gives
        // 31002-31000+3 = 5 ("a_body5"), 30002 gives 2, 30004 is set to 9, and 0 keeps "a_body0".
        if (a_num == 0)
        {
            if (m_appData.game.nPlayerItem[0] > 31000)
            {
                bodyNum = m_appData.game.nPlayerItem[0] - 31000 + 3;
            }
            else if (m_appData.game.nPlayerItem[0] != 0)
            {
                  
                bodyNum = m_appData.game.nPlayerItem[0] - 30000;

                if (m_appData.game.nPlayerItem[0] == 30004)
                {
                    bodyNum = 9;
                }
            }

            Item_body = ResManager.shared().LoadSprite(partNum + "_body" + bodyNum);
        }
        else if (a_num > 0 && a_num <= 5)
        {
            // Companions 1 to 5 read their clothing from HeroInfos[a_num-1]. The index subtracts
            // 31000 and the companion's offset and is clamped at 0, so companion 2 wearing 31001
            // gets "c_body0", and clothing 0 also gives body0.
            bodyNum = m_appData.game.HeroInfos[a_num - 1].nHeroclothe;
            Item_body = ResManager.shared().LoadSprite(partNum + "_body" + Mathf.Max(0, bodyNum - 31000 - (a_num-1)));
        }
        else if (a_num == 6)
        {
            Item_body = ResManager.shared().LoadSprite(partNum + "_body0");
        }
        else
        {
            // Numbers from 1000 up use an "extra" key counted from 1: 1000 gives "extra1" and 1003
            // gives "extra4".
            Item_body = ResManager.shared().LoadSprite("extra" + (a_num - 1000 + 1));
        }

        ResManager.LoadSpriteItem Item_face = null;
        // Only numbers up to 6 get a face. Face 4 on the player or a companion loads its "_1"
        // frame, such as "a4_1"; every other case uses the plain face number, such as "g4".
        if (a_num <= 6)
        Item_face = ResManager.shared().LoadSprite(partNum + ((a_face == 4 && a_num < 6) ? a_face + "_1" : a_face.ToString()));

        ResManager.LoadSpriteItem Item_body_1 = null, Item_body_2 = null, Item_front = null;

        // Only companion 5 gets a front layer. Because a_num is 5 here, the conditional picks 0,
        // so the key is "f_head0".
        if (a_num == 5)
        {
            Item_front = ResManager.shared().LoadSprite(
                partNum + "_head" + ((bodyNum == 0 || a_num != 0) ? 0 : bodyNum - 9000 - a_num));
                              
            
        }

        // A flag of 1 in nHeroItem[0] or nHeroItem[1] adds the first or second held-item layer.
        // Companion 5's second item takes one of four variants, chosen by whether it also holds
        // the first item and whether its clothing is 0; holding both items with clothing 0 gives
        // "f_objet2_2".
        if (a_num > 0 && a_num <= 5)
        {
            if (m_appData.game.HeroInfos[a_num - 1].nHeroItem[0] == 1)
            {
                Item_body_1 = ResManager.shared().LoadSprite(partNum + "_objet1");
            }

            if (m_appData.game.HeroInfos[a_num - 1].nHeroItem[1] == 1)
            {
                if (a_num == 5 && m_appData.game.HeroInfos[a_num - 1].nHeroItem[0] == 1)
                {
                    if (m_appData.game.HeroInfos[a_num - 1].nHeroclothe == 0)
                        Item_body_2 = ResManager.shared().LoadSprite(partNum + "_objet2_2");
                    else
                        Item_body_2 = ResManager.shared().LoadSprite(partNum + "_objet2_4");
                }
                else if (a_num == 5 && m_appData.game.HeroInfos[a_num - 1].nHeroItem[0] == 0)
                {
                    if (m_appData.game.HeroInfos[a_num - 1].nHeroclothe == 0)
                        Item_body_2 = ResManager.shared().LoadSprite(partNum + "_objet2_1");
                    else
                        Item_body_2 = ResManager.shared().LoadSprite(partNum + "_objet2_3", 1);
                }
                else 
                    Item_body_2 = ResManager.shared().LoadSprite(partNum + "_objet2", 1);
            }
        }
        // The sprites are loaded even when this object is inactive, but the renderers change only
        // while the object itself is active.
        if (gameObject.activeSelf)
        {
            if (Item_front != null)
            {
                // When companion 5 holds its first item, the front layer is hidden even though its
                // sprite was loaded.
                if( a_num == 5 && m_appData.game.HeroInfos[a_num - 1].nHeroItem[0] == 1 )               
                {                    
                    front.sprite = null;                    
                }else{
                   // Alpha is set back to fully opaque before the front sprite is shown.
                   front.color = new Color(1f, 1f, 1f, 1f);
                    front.sprite = Item_front.sprite;                
                    front.transform.localPosition = new Vector2(
                        Item_front.rcPos.x / 100f, Item_front.rcPos.y / 100f); 
                }
                                                
            }
            else
            {
                front.sprite = null;
            }

            // If no body item comes back, the body renderer keeps whatever it showed before.
            if (Item_body != null)
            {
                body.sprite = Item_body.sprite;
                body.transform.localPosition = new Vector2(
                    Item_body.rcPos.x / 100f, Item_body.rcPos.y / 100f);
            }

            if (Item_face != null)
            {
                face.transform.localPosition = new Vector2(
                Item_face.rcPos.x / 100f, Item_face.rcPos.y / 100f);

                // Face 4 on the player or a companion becomes a 50-frame HFrameAnimation sequence
                // built from the "_1", "_2" and "_3" images.
                if (a_face == 4 && a_num <= 5)
                {
                    #region frameAnimation =
                    transform.FindChild("Face").GetComponent<HFrameAnimation>().SpriteImages = new Sprite[50];

                    Sprite[] spr = new Sprite[3];
                    spr[0] = ResManager.shared().LoadSprite(partNum + a_face + "_1",1).sprite;
                    spr[1] = ResManager.shared().LoadSprite(partNum + a_face + "_2",1).sprite;
                    spr[2] = ResManager.shared().LoadSprite(partNum + a_face + "_3",1).sprite;


                    face.sprite = spr[0];
                    // Frames 1 and 4 use the second image and frames 2 and 3 the third; the other
                    // 46 frames use the first, so all the change falls within the first five
                    // frames.
                    for (int i = 0; i < 50; i++)
                    { 
                        if(i == 1 || i == 4)
                            face.GetComponent<HFrameAnimation>().SpriteImages[i] = spr[1];
                        else if (i == 2 || i == 3)
                            face.GetComponent<HFrameAnimation>().SpriteImages[i] = spr[2];                            
                        else                        
                            face.GetComponent<HFrameAnimation>().SpriteImages[i] = spr[0];                            
                    }
                    #endregion
                }
                else
                {
                    // Other faces clear the animation frames and show a single face image, such as
                    // "b2" for companion 1 with face 2.
                    if (a_num < 7)
                    {
                        face.GetComponent<HFrameAnimation>().SpriteImages = null;
                        face.sprite = ResManager.shared().LoadSprite(partNum + a_face).sprite;
                    }else
                    {
                        #region
                        face.GetComponent<HFrameAnimation>().SpriteImages = new Sprite[1];                        
                        face.GetComponent<HFrameAnimation>().SpriteImages[0] = null;                         

                        #endregion
                    }
                }
            }
            else
            {
                // Without a face sprite, both the animation frames and the still face sprite are
                // cleared.
                face.GetComponent<HFrameAnimation>().SpriteImages = null;
                face.sprite = null;
            }
            
            // Unlike the body layer, the two item layers are cleared when no item sprite was
            // chosen.
            if (Item_body_1 != null)
            {
                item1sprite.sprite = Item_body_1.sprite;
                item1sprite.transform.localPosition = new Vector2(
                    Item_body_1.rcPos.x / 100f, Item_body_1.rcPos.y / 100f);
            }
            else
            {
                item1sprite.sprite = null;
            }

            if (Item_body_2 != null)
            {
                item2sprite.sprite = Item_body_2.sprite;
                item2sprite.transform.localPosition = new Vector2(
                    Item_body_2.rcPos.x / 100f, Item_body_2.rcPos.y / 100f);
            }
            else
            {
                item2sprite.sprite = null;
            }
        }

    }

    /// <summary>
    /// Static counterpart of SetAvatar that only requests sprites through ResManager.PrepareSprite,
    /// passing a_nUseLine, and reads the same saved player and companion data. It returns early for
    /// numbers below 0 or above 1008.
    /// </summary>
    public static void PrepareAvatar(int a_num, int a_face, int a_nUseLine)
    {
        if (a_num < 0)
            return;

        if (a_num > 1008)
            return;

        if (a_face < 1)
            a_face = 4;

        DataManager.AppData appData = DataManager.shared().appData;

        string partNum = ((char)('a' + a_num)).ToString();

        int bodyNum = 0;

	    // Face 4 on numbers up to 5 needs all three frames of the face sequence, so those keys are
	    // requested first.
	    if (a_face == 4 && a_num <= 5) {
		    ResManager.shared ().PrepareSprite (partNum + a_face + "_1", null, null, 0,a_nUseLine);
		    ResManager.shared ().PrepareSprite (partNum + a_face + "_2", null, null, 0,a_nUseLine);
		    ResManager.shared ().PrepareSprite (partNum + a_face + "_3", null, null, 0,a_nUseLine);

		}

        ResManager.LoadSpriteItem Item_body = null;

        if (a_num == 0)
        {
            if (appData.game.nPlayerItem[0] > 31000)
            {
                bodyNum = appData.game.nPlayerItem[0] - 31000 + 3;
            }
            else if (appData.game.nPlayerItem[0] != 0)
            {
                bodyNum = appData.game.nPlayerItem[0] - 30000;
            }
            // The player's body key uses the same 31000 and 30000 offsets as SetAvatar; for
            // example, 31001 requests "a_body4".
            Item_body = ResManager.shared().PrepareSprite(partNum + "_body" + bodyNum, null, null, 0, a_nUseLine);
        }
        else if (a_num > 0 && a_num <= 5)
        {
            
            bodyNum = appData.game.HeroInfos[a_num - 1].nHeroclothe;
            Item_body = ResManager.shared().PrepareSprite(partNum + "_body" + Mathf.Max(0, bodyNum - 31000 - (a_num - 1)), null, null, 0, a_nUseLine);
        }
        else if (a_num == 6)
        {
            Item_body = ResManager.shared().PrepareSprite(partNum + "_body0", null, null, 0, a_nUseLine);
        }
        else
        {
            Item_body = ResManager.shared().PrepareSprite("extra" + (a_num - 1000 + 1), null, null, 0, a_nUseLine);
        }

        ResManager.LoadSpriteItem Item_face = null;
        if (a_num <= 6)
            Item_face = ResManager.shared().PrepareSprite(partNum + ((a_face == 4 && a_num < 6) ? a_face + "_1" : a_face.ToString()), null, null, 0, a_nUseLine);

        ResManager.LoadSpriteItem Item_front = null, Item_body_1 = null, Item_body_2 = null;


        if (a_num == 5)
        {
            Item_front = ResManager.shared().PrepareSprite(
                partNum + "_head" + ((bodyNum == 0 || a_num != 0) ? 0 : bodyNum - 9000 - a_num), null, null, 0, a_nUseLine);
        }

        if (a_num > 0 && a_num <= 5)
        {
            if (appData.game.HeroInfos[a_num - 1].nHeroItem[0] == 1)
            {
                Item_body_1 = ResManager.shared().PrepareSprite(partNum + "_objet1", null, null, 0, a_nUseLine);
            }

            if (appData.game.HeroInfos[a_num - 1].nHeroItem[1] == 1)
            {
                // The plain "_objet2" key is requested first. Companion 5 then also requests one
                // of its four variants, so it can ask for two second-item keys.
                Item_body_2 = ResManager.shared().PrepareSprite(partNum + "_objet2", null, null, 0, a_nUseLine);
                if (a_num == 5 && appData.game.HeroInfos[a_num - 1].nHeroItem[0] == 1)
                {
                    if (appData.game.HeroInfos[a_num - 1].nHeroclothe == 0)
                        Item_body_2 = ResManager.shared().PrepareSprite(partNum + "_objet2_2", null, null, 0, a_nUseLine);
                    else
                        Item_body_2 = ResManager.shared().PrepareSprite(partNum + "_objet2_4", null, null, 0, a_nUseLine);
                }
                else if (a_num == 5 && appData.game.HeroInfos[a_num - 1].nHeroItem[0] == 0)
                {
                    #region obj_items
                    if (appData.game.HeroInfos[a_num - 1].nHeroclothe == 0)
                        Item_body_2 = ResManager.shared().PrepareSprite(partNum + "_objet2_1", null, null, 0, a_nUseLine);
                    else
                        Item_body_2 = ResManager.shared().PrepareSprite(partNum + "_objet2_3", null, null, 0, a_nUseLine);
                    #endregion
                }

            }
        }

        // The face frames are requested a second time here, with 0 as the last argument instead of
        // a_nUseLine. Other faces on numbers below 7 request the single face key.
        if (a_face == 4 && a_num <= 5) {
            ResManager.shared ().PrepareSprite (partNum + a_face + "_1", null, null, 0,0);
            ResManager.shared ().PrepareSprite (partNum + a_face + "_2", null, null, 0,0);
            ResManager.shared ().PrepareSprite (partNum + a_face + "_3", null, null, 0,0);
        }
		else
		{
			if( a_num < 7 )
			ResManager.shared().PrepareSprite(partNum + a_face, null, null, 0, a_nUseLine);
		}
    }

}
