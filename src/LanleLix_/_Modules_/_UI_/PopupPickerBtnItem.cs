using UnityEngine;
using UnityEngine.UI;

public class PopupPickerBtnItem : MonoBehaviour
{
	public Text m_textItem;
	public Button m_btnItem;

	public Color TextColorNormal;
	public Color TextColorSelected;

	private PopupPickerItem m_dataItem;
	private UIPopupPicker m_popupPicker;

	public PopupPickerItem DataItem
	{
		get { return m_dataItem; }
	}

	public bool Selected
	{
		get { return m_dataItem.bSelected; }
		set
		{
			m_dataItem.bSelected = value;
			m_textItem.color = value ? TextColorSelected : TextColorNormal;
		}
	}

	void Awake()
	{
		m_btnItem.onClick.AddListener(OnBtnItem);
	}

	public void SetItem(PopupPickerItem a_item, UIPopupPicker a_popupPicker)
	{
		m_dataItem = a_item;
		m_popupPicker = a_popupPicker;

		m_textItem.text = a_item.strText;
		Selected = a_item.bSelected;
	}

	public void OnBtnItem()
	{
		Selected = !Selected;
		m_popupPicker.OnItemSelecteChanged(this);
	}
}
