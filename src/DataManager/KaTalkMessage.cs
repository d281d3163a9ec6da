/// <summary>
/// Holds plain data for one chat message: sender and receiver indices, text, name and other fields,
/// each defaulting to zero, false or empty.
/// </summary>
public class KaTalkMessage
{
	public int		SendIndex = 0;
	public int		RecIndex = 0;
	public string	message = string.Empty;
	public int		num = 0;
	public int		msgNum = 0;
	public string	strName = string.Empty;
	public string	extra = string.Empty;
	public string	time = string.Empty;
	public int		messageType = 0;
	public int		preview = 0;
	public bool		isHas = false;
	public string	url = string.Empty;
}
