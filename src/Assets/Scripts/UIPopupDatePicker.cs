/*
 * Holds a date picker's starting date, which defaults to local time at creation, and its
 * button-and-date callback.
 */
using System;

public class UIPopupDatePicker : HPopup {
	public delegate void CallbackFuncDatePicker(int a_nButtonIndex, DateTime a_dateTime);

	public DateTime SelectedDateTime = DateTime.Now;
	public CallbackFuncDatePicker Callback;
}
