/// <summary>
/// One picker entry: its index, display text and selected flag.
/// </summary>
public class PopupPickerItem
{
	public int nItemIndex = 0;
	public string strText = string.Empty;
	public bool bSelected = false;
}
