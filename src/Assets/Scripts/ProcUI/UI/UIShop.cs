/*
 * Runs an endless horizontal carousel of five shop items. SetShop clones the item prefab five
 * times and lays the copies out at 220-unit steps around the centre. Every frame, Update turns the
 * scroll position into an item index. When that index changes, one edge item is moved to the
 * opposite end, so the row seems to wrap. PlayAnimation then enlarges the item in focus and
 * shrinks the others. When a drag ends, SetIconScale snaps the scroll to the current index and
 * reports the 1-based item number to the lobby.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class UIShop : MonoBehaviour, IDragHandler, IEndDragHandler
{
    GameObject[] Items;
    public GameObject Item;
    public Sprite[] SelectedSprites;
    public Sprite[] NotSelectedSprites;    

    public GameObject Scroll;
    bool isOnDrag;
    int currentIndex = 0;

    public GameObject Preview;
    DataManager.AppData m_appData;
    ResManager.LoadSpriteItem originalItem;

    // Use this for initialization
    void Start()
    {
        m_appData = DataManager.shared().appData;
        SetShop();
    }

    // Update is called once per frame
    void Update()
    {
        // Rounds the scroll offset to the nearest item and negates it. For example, x = −300 gives
        // (−410/220) truncated to −1, so index 1. x = 300 gives index −1.
        int index = (int)((Scroll.GetComponent<RectTransform>().localPosition.x - ItemLenght / 2) / ItemLenght);
        if (Scroll.GetComponent<RectTransform>().localPosition.x > 0)
        {
            index = (int)((Scroll.GetComponent<RectTransform>().localPosition.x + ItemLenght / 2) / ItemLenght);
        }
        index = index * -1;
        if (index != currentIndex)
        {
            if (index - currentIndex > 0)
            {
                //right;
                SetRightPosition();
            }
            else if(index - currentIndex < 0)
            {
                // left;
                SetLeftPosition();
            }
            currentIndex = index;
            PlayAnimation();
        }

    }

    /// <summary>
    /// Finds the item with the largest x and moves it five item widths to the left, in front of the
    /// leftmost item.
    /// </summary>
    void SetLeftPosition()
    {
        int num = 0;
        for(int i=1;i < Items.Length; i++)
        {
            if(Items[num].transform.localPosition.x < Items[i].transform.localPosition.x)
            {
                num = i;
            }
        }
        Items[num].transform.localPosition = new Vector2(Items[num].transform.localPosition.x - ItemLenght * Items.Length, 0);
    }
    /// <summary>
    /// Finds the item with the smallest x and moves it five item widths to the right, behind the
    /// rightmost item.
    /// </summary>
    void SetRightPosition()
    {
        int num = 0;
        for (int i = 1; i < Items.Length; i++)
        {
            if (Items[num].transform.localPosition.x > Items[i].transform.localPosition.x)
            {
                num = i;
            }
        }

        Items[num].transform.localPosition = new Vector2(Items[num].transform.localPosition.x + ItemLenght * Items.Length, 0);
    }

    /// <summary>
    /// Wraps currentIndex into 1..maxObject. For example, 7 gives 3, −1 gives 5 and −5 gives 1. It
    /// then hands that number to the lobby's SetItem and snaps the scroll exactly onto the item.
    /// </summary>
    void SetIconScale()
    {
        int num = 0;
        if (currentIndex < 0)
        {
            num = (maxObject) - Mathf.Abs(currentIndex) % (maxObject);
            if (num == maxObject)
            {
                num = 0;
            }
            num++;
        }
        else
        {
            num = currentIndex %(maxObject)+ 1;
        }

        // Relies on a live object named "UILobby(Clone)" carrying a UILobby component.
        GameObject.Find("UILobby(Clone)").GetComponent<UILobby>().SetItem(num);
        Scroll.transform.localPosition = new Vector2(-currentIndex * ItemLenght, 0);
    }

    int maxObject = 5;
    float ItemLenght = 220f;
    public void SetShop()
    {
        Items = new GameObject[maxObject];
        for (int i = 0; i < Items.Length; i++)
        {
            Items[i] = Object.Instantiate(Item);
            Items[i].name = "ShopItem_" + (i + 1);
            Items[i].transform.SetParent(Scroll.transform);
            Items[i].transform.localScale = Vector3.one;
            
            // With five items this places them at x = 0, 220, 440, −440 and −220, so item 0 is
            // centred with two items on each side.
            if (i < Items.Length - 2)
            {
                Items[i].transform.localPosition = new Vector2(ItemLenght * i, 0);
            }
            else
            {
                Items[i].transform.localPosition = new Vector2(-ItemLenght * (Items.Length - i), 0);
            }
            // The centred item starts at full size with its selected sprite. All others start at
            // 0.8 with their unselected sprites.
            if (i == 0){
                Items[i].transform.GetChild(0).localScale =new Vector3(1f,1f,1f);
                Items[i].transform.GetChild(0).GetComponent<Button>().image.sprite = SelectedSprites[i];
            }else{
                Items[i].transform.GetChild(0).localScale =new Vector3(0.8f,0.8f,1f);
                Items[i].transform.GetChild(0).GetComponent<Button>().image.sprite = NotSelectedSprites[i];
            }
        }
    }
    void PlayAnimation()
    {
        // Uses the same wrap as SetIconScale, so num − 1 is the array slot of the focused item.
        int num = 0;
        if (currentIndex < 0)
        {
            num = (maxObject) - Mathf.Abs(currentIndex) % (maxObject);
            if (num == maxObject)
            {
                num = 0;
            }
            num++;
        }
        else
        {
            num = currentIndex %(maxObject) + 1;
        }

        for (int i = 0; i < Items.Length; i++)
        {
            // The focused item grows only when it is not already at full size. Any item that fails
            // that test and is not already at 0.8 shrinks.
            if (i == num - 1 && Items[i].transform.GetChild(0).localScale != new Vector3(1f, 1f, 1f))
            {
                // big
                Items[i].transform.GetChild(0).GetComponent<HScaleAnimation>().ScaleAnimation(0.8f, 0.8f, 1, 0.1f, 0f);
                Items[i].transform.GetChild(0).GetComponent<Button>().image.sprite = SelectedSprites[i];
            }
            else if(Items[i].transform.GetChild(0).localScale != new Vector3(0.8f, 0.8f, 1f))
            {
                // small
                Items[i].transform.GetChild(0).GetComponent<HScaleAnimation>().ScaleAnimation(1f, 1f, 0.8f, 0.1f, 0f);
                Items[i].transform.GetChild(0).GetComponent<Button>().image.sprite = NotSelectedSprites[i];
            }
        }
    }

    void PreviewItem(int a_index)
    {
        Preview.SetActive(true);
        // Index 5 loads "a_body9". Indices 1 to 4 load "a_body0" to "a_body3".
        if (a_index == 5)
            a_index = 10;
        ResManager.LoadSpriteItem sel = ResManager.shared().LoadSprite("a_body" + (a_index-1), 0);
        if (sel != null)
        {
            // Remembers the sprite the preview showed before, so that UnPreviewItem can restore
            // it. PreviewItem must therefore run before UnPreviewItem.
            originalItem = ResManager.shared().LoadSprite(Preview.GetComponent<SpriteRenderer>().sprite.name, 0);
            Preview.transform.GetComponentInChildren<SpriteRenderer>().sprite = sel.sprite;
            Preview.transform.localScale = new Vector3(m_appData.appValue.fSprRenScaleActor, m_appData.appValue.fSprRenScaleActor, m_appData.appValue.fSprRenScaleActor);
            Preview.transform.localPosition = new Vector2(sel.rcPos.x / 100f, sel.rcPos.y / 100f);
        }
    }
    void UnPreviewItem()
    {
        Preview.transform.GetComponentInChildren<SpriteRenderer>().sprite = originalItem.sprite;
        Preview.transform.localPosition = new Vector2(originalItem.rcPos.x / 100f, originalItem.rcPos.y / 100f);
    }
    #region eventListner

    public void OnDrag(PointerEventData eventData)
    {
        isOnDrag = true;
    }

    /// <summary>
    /// Snapping and reporting happen only when the drag ends; the highlight follows the scroll
    /// every frame in Update.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {
        SetIconScale();
    }

    #endregion
}
