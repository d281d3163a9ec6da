/*
 * Pressing a shop entry asks the ShopScroll object to preview an item, and releasing it asks it to
 * stop the preview.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Shopitem : MonoBehaviour, IPointerDownHandler, IPointerUpHandler  {

	// Use this for initialization
	void Start () {
     
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    //ID Keeper
    public int nItemNum;
    public int nItemValue;
    public int nStatusNum;
    public int nGetStatusrate;
    public string itemName;

    public void OnPointerDown(PointerEventData eventData) {
        // The index is the text after the first underscore in the parent's name, so a parent named
        // Item_3 gives 3; a name with no underscore throws.
        GameObject.Find("ShopScroll").SendMessage("PreviewItem", int.Parse(gameObject.transform.parent.name.Split('_')[1]));
    }

    public void OnPointerUp(PointerEventData eventData) {
        GameObject.Find("ShopScroll").SendMessage("UnPreviewItem");
    } 
    
}
