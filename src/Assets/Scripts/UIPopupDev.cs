/// <summary>
/// Popup type with no members of its own; all behavior comes from HPopup.
/// </summary>
public class UIPopupDev : HPopup {
}
