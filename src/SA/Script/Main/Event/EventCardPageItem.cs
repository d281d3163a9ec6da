/*
 * A horizontal scroll list cell showing one card image: the list passes a URL string, which
 * becomes the ResLoader's only resource before the image is loaded.
 */
using UnityEngine;

using UnityEngine.UI;

public class EventCardPageItem : HScrollListItem
{
	public ResLoader resLoader;
	
	private string m_strCardUrl;
	
	private DataManager.AppData m_appData;
	
	void Awake()
	{
		m_appData = DataManager.shared().appData;
	}

	public override void OnUpdateItem(object a_item)
	{
		SetItem( (string)a_item );
	}
	

	
	public void SetItem(string a_item)
	{
		if (a_item == null || a_item.Length < 1)
		{
			return;
		}
		m_strCardUrl = a_item;

		resLoader.ResourceUrl = new string[]{ m_strCardUrl };

		resLoader.LoadImage();
	}

}
