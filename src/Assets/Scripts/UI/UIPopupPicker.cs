/*
 * A popup that builds one button row per entry in ltPickerItems, lets the user select rows, and
 * reports the outcome through Callback. Start rebuilds the rows once, and a delayed UpdateView
 * then moves the layout to the first selected row. Each row reports its changes to
 * OnItemSelecteChanged, which enforces single selection unless AllowMultiSelect is set. OK passes
 * the whole data list back, while close and cancel pass null. The popup is always popped before
 * Callback runs.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIPopupPicker : HPopup
{
	public static bool DEBUG_MODE = false;

	/// <summary>
	/// Receives the full item list on OK, or null on close or cancel.
	/// </summary>
	public delegate void CallbackFuncPicker(List<PopupPickerItem> a_ltPickerItems);

    public string ButtonTextOK = "선택";
    public string ButtonTextCancel = "취소";
    public string AlertMessage = string.Empty;
	public bool AllowMultiSelect = false;	// 다중 선택 여부

	public Text m_textMessage;
    public Text m_textOK;
    public Text m_textCancel;
    public ScrollRect m_scrollRect;
    public RectTransform m_rctPickerItemsLayout;
    public PopupPickerBtnItem m_objPickerItem;
    public Color PickerItemTextColorNormal = new Color(107/255f, 107/255f, 107/255f);
    public Color PickerItemTextColorSelected = new Color(80/255f, 167/255f, 220/255f);

    public CallbackFuncPicker Callback;
    /// <summary>
    /// Fill this before Start, since OnInit reads it only once. Entry i here matches row i in
    /// m_ltPickerObjItems, and UpdateView relies on that.
    /// </summary>
    public List<PopupPickerItem> ltPickerItems = new List<PopupPickerItem>();
    List<PopupPickerBtnItem> m_ltPickerObjItems = new List<PopupPickerBtnItem>();
	DataManager.AppData	m_appData;

    void Awake()
    {
		m_appData = DataManager.shared().appData;
		InitCanvas();
	}

    void Start()
    {
        OnInit();
    }

    void OnInit()
    {
		{
			m_textMessage.text = AlertMessage;
			m_textOK.text = ButtonTextOK;
			m_textCancel.text = ButtonTextCancel;

			// GetComponentsInChildren also returns the layout itself, so the layout is skipped and
			// every other descendant is destroyed.
			RectTransform[] listObjs = m_rctPickerItemsLayout.GetComponentsInChildren<RectTransform>();
			for (int i = 0; i < listObjs.Length; i++)
			{
				if (listObjs[i] == m_rctPickerItemsLayout)
				{
					continue;
				}
				Destroy(listObjs[i].gameObject);
			}
			m_ltPickerObjItems.Clear();

			if (ltPickerItems.Count > 0)
			{
				for (int i = 0; i < ltPickerItems.Count; i++)
				{
					// The stored index is how OnItemSelecteChanged tells rows apart.
					ltPickerItems[i].nItemIndex = i;

					PopupPickerBtnItem itemObj = Instantiate<PopupPickerBtnItem>(m_objPickerItem);
					itemObj.transform.SetParent(m_rctPickerItemsLayout);
					itemObj.transform.localScale = new Vector3(1f, 1f, 1f);
					itemObj.TextColorNormal = PickerItemTextColorNormal;
                    itemObj.TextColorSelected = PickerItemTextColorSelected;
					itemObj.SetItem(ltPickerItems[i], this);
					m_ltPickerObjItems.Add(itemObj);
				}
			}

			// Starts the layout at half the scroll view's height.
			m_rctPickerItemsLayout.localPosition = new Vector3(m_rctPickerItemsLayout.localPosition.x
															, m_scrollRect.GetComponent<RectTransform>().sizeDelta.y / 2.0f
															, m_rctPickerItemsLayout.localPosition.z);
		}
		Invoke("UpdateView", 0.1f);	// 대략 0.1 ~ 0.2초 정도 UI렌더링 update시간이 필요
    }

	public override bool OnBtnEscape()
	{
		return true;
	}

    void UpdateView()
    {
        // current picker item select
        int nSelectedIndex = -1;
        for (int i = 0; i < ltPickerItems.Count; i++)
        {
            if (ltPickerItems[i].bSelected)
            {
                nSelectedIndex = i;
                break;
            }
        }
        if (nSelectedIndex >= 0)
        {
            RectTransform rctPickerItem = m_ltPickerObjItems[nSelectedIndex].GetComponent<RectTransform>();
            // Flips the row's y and adds half its height. For example, a row at y = -300 with
            // height 80 gives 340.
            float fPosY = rctPickerItem.localPosition.y * -1f + rctPickerItem.sizeDelta.y / 2f;

			m_rctPickerItemsLayout.localPosition = new Vector3(m_rctPickerItemsLayout.localPosition.x
															, fPosY
															, m_rctPickerItemsLayout.localPosition.z);
        }
    }

    public void OnItemSelecteChanged(PopupPickerBtnItem a_objItem)
    {
		// In multi-select mode nothing happens here. A row being deselected also triggers nothing.
		if( AllowMultiSelect == false)
		{
			if (a_objItem.Selected)
			{
                for(int i = 0; i < m_ltPickerObjItems.Count; i++)
                {
                    if(m_ltPickerObjItems[i].DataItem.nItemIndex != a_objItem.DataItem.nItemIndex)
                    {
                        // Only other rows are cleared, so the row just chosen keeps its selection.
                        m_ltPickerObjItems[i].Selected = false;
                    }

                }
                UpdateView();
			}
		}
    }

    public void OnBtnClose()
    {
        SuperView.current.PopPopup(this, true);
        if (Callback != null)
            Callback(null);
    }

    public void OnBtnOK()
    {
        // With no row selected, an alert is shown and the popup stays open.
        int nCount = 0;
        for(int i = 0; i < m_ltPickerObjItems.Count; i++)
        {
            if (m_ltPickerObjItems[i].Selected)
                nCount++;
        }
        if (nCount < 1)
        {
			SuperView.current.PushPopupAlert("항목을 선택해주세요.", null, "확인", string.Empty, null);
			return;
		}
        SuperView.current.PopPopup(this, true);
        if (Callback != null)
            Callback(ltPickerItems);
    }

    public void OnBtnCancel()
    {
        SuperView.current.PopPopup(this, true);
        if (Callback != null)
            Callback(null);
    }
}
