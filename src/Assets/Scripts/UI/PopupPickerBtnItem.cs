/*
 * Wraps a PopupPickerItem given through SetItem. Selected reads and writes that item's flag
 * directly, so SetItem must be called before Selected is used.
 */
using UnityEngine;

public class PopupPickerBtnItem : MonoBehaviour
{
	public Color TextColorNormal;
	public Color TextColorSelected;

	private PopupPickerItem m_dataItem;

	public PopupPickerItem DataItem
	{
		get { return m_dataItem; }
	}

	public bool Selected
	{
		get { return m_dataItem.bSelected; }
		set { m_dataItem.bSelected = value; }
	}

	public void SetItem(PopupPickerItem a_item, UIPopupPicker a_popupPicker)
	{
		m_dataItem = a_item;
	}
}
