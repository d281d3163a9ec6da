/// <summary>
/// Holds a text-input popup's message, its OK and cancel labels, and a callback taking the button
/// index and the typed text.
/// </summary>
public class UIPopupInputText : HPopup {
	public delegate void CallbackFuncInputText(int a_nButtonIndex, string a_strText);

	public string AlertMessage = string.Empty;
	public string ButtonTextOK = "확인";
	public string ButtonTextCancel = "취소";
	public CallbackFuncInputText Callback;
}
