/*
 * A horizontal scroll list cell that receives a data item from the list and fills its fixed set of
 * sub-item views with the item's scene items, in order.
 */
using UnityEngine;

using UnityEngine.UI;

public class MainPageViewItem : HScrollListItem
{
	public MainPageViewDataItem dataItem;
	public MainPageViewSubItem[] SubItems;

	private VzDataManager.AppData m_appData;
	
	void Awake()
	{
		m_appData = VzDataManager.shared().appData;
	}

	public override void OnUpdateItem(object a_item)
	{
		SetItem( (MainPageViewDataItem)a_item );
	}
	

	
	public void SetItem(MainPageViewDataItem a_item)
	{
		if (a_item == null)
		{
			return;
		}
		dataItem = a_item;
		
		OnUpdateItem();
	}
	
	public void OnUpdateItem()
	{
		for(int i = 0; i < SubItems.Length; ++i)
		{
			// Sub-items beyond SceneItems are hidden and cleared, so 4 sub-items with 3 scene
			// items leave the fourth hidden.
			if(i < dataItem.SceneItems.Length)
			{
				SubItems[i].NovelSerialItem = dataItem.SceneItems[i];
				SubItems[i].UpdateItem();
				
				SubItems[i].gameObject.SetActive(true);
			}
			else
			{
				SubItems[i].gameObject.SetActive(false);
				SubItems[i].NovelSerialItem = null;
			}
		}
	}
}
