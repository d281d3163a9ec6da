using UnityEngine;
using UnityEngine.UI;
using System;

public class UIPopupDatePicker : HPopup {
	public delegate void CallbackFuncDatePicker(int a_nButtonIndex, DateTime a_dateTime);

	public DateTime SelectedDateTime = DateTime.Now;
	public CallbackFuncDatePicker Callback;

	public InputField m_inputDate;
	public Button m_btnOK;
	public Button m_btnCancel;

	private void Awake()
	{
		InitCanvas();

		m_btnOK.onClick.AddListener(OnBtnOK);
		m_btnCancel.onClick.AddListener(OnBtnCancel);
	}

	void Start()
	{
		OnInit();
	}

	private void OnInit()
	{
		m_inputDate.text = SelectedDateTime.ToString("yyyy-MM-dd");
	}

	public void OnBtnOK()
	{
		DateTime dateInput;
		if (DateTime.TryParse(m_inputDate.text, out dateInput))
		{
			SelectedDateTime = dateInput;
		}
		OnClose(0);
	}

	public void OnBtnCancel()
	{
		OnClose(1);
	}

	private void OnClose(int a_nButtonIndex)
	{
		SuperView.current.PopPopup(this);

		if (Callback != null)
		{
			Callback(a_nButtonIndex, SelectedDateTime);
		}
	}
}
