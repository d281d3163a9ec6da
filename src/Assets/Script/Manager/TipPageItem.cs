/*
 * Shows a tip image in a horizontal scroll list, where the list hands each item a sprite-loading
 * record.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TipPageItem : HScrollListItem
{
    public Image m_imgImage;
    private ResManager.LoadSpriteItem m_item;

    private DataManager.AppData m_appData;

    void Awake() {
        m_appData = DataManager.shared().appData;
    }
    
    public override void OnUpdateItem(object a_item)
    {
        SetItem((ResManager.LoadSpriteItem)a_item);
    }

    public void SetItem(ResManager.LoadSpriteItem a_item)
    {
        // A null record leaves the previous image and coroutine untouched.
        if (a_item == null)
            return;
        
        m_item = a_item;

        StartCoroutine("OnSetImage");
    }

    /// <summary>
    /// Checks once per frame until the record's sprite is loaded, then assigns it; if the sprite
    /// stays null, this coroutine runs forever.
    /// </summary>
    IEnumerator OnSetImage()
    {
        while (m_item.sprite == null)
            yield return null;

        m_imgImage.sprite = m_item.sprite;
    }

}
