/*
 * Adds chat bubbles to a scrolling list. ShowMessage picks the player or other-sender prefab by
 * SendIndex and fills in its text, name and icon. It waits one frame so layout sizes are known,
 * then narrows short messages and scrolls the list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIKatalk : MonoBehaviour 
{

	#region DEBUG
	public static bool DEBUG_MODE = false;
	#endregion

	DataManager.AppData m_appData;

	List<string> dialogLists;

	public GameObject	PlayerObj;
	public GameObject	OtherObj;
	public GameObject	Scroll;

	public ScrollRect m_scrollRect;
	public Sprite[] Icons;

	private int			n_index = 0;

	void Awake()
	{
		m_appData = DataManager.shared().appData;
	}

	// Use this for initialization
	void Start ()
	{
	
	}

	// Update is called once per frame
	void Update ()
	{

	}
	IEnumerator ShowMessage(KaTalkMessage m_dialog)
	{
		// A negative sender is set to 0 on the passed message itself, so it shows as a player
		// bubble.
		if(m_dialog.SendIndex < 0) m_dialog.SendIndex = 0;
		GameObject questObj = (GameObject)Instantiate((m_dialog.SendIndex == 0) ? PlayerObj : OtherObj, 
		                                              new Vector3(0, 0, 0), 
		                                              Quaternion.identity
		                                              );
		
		questObj.transform.SetParent(Scroll.transform);
		questObj.transform.localScale = new Vector2(1, 1);
		Text message = (m_dialog.SendIndex == 0) ?
			questObj.transform.FindChild("Image").GetComponentInChildren<Text>()
				:
				questObj.transform.FindChild("Meassage").FindChild("Image").GetComponentInChildren<Text>();
		// Square brackets are stripped, so "[Hi]" shows as Hi.
		message.text = m_dialog.message.Replace("[", string.Empty).Replace("]", string.Empty);

		if(m_dialog.SendIndex != 0)
		{
			questObj.transform.FindChild("Meassage").FindChild("Name").GetComponent<Text>().text = 
				m_dialog.strName.Replace("주인공이름", m_appData.game.strPlayerName);
			
				// Senders 1 to 5 index Icons directly and higher senders fall back to Icons[0], so
				// Icons needs six entries.
				questObj.transform.FindChild("Profile").GetComponentInChildren<Image>().sprite = Icons[(m_dialog.SendIndex <= 5) ? m_dialog.SendIndex : 0];
		}

		// The header text is left unchanged when the sender name is exactly the player-name
		// placeholder.
		if(m_dialog.strName != "주인공이름")
		{
			transform.FindChild("Image").GetComponentInChildren<Text>().text = m_dialog.strName.Replace("주인공이름", m_appData.game.strPlayerName);
		}

		// Waiting until the end of the frame lets the layout components set the size that is read
		// below.
		yield return new WaitForEndOfFrame();
		Debug.Log("message.gameObject.GetComponent<RectTransform>().sizeDelta.y : " + message.gameObject.GetComponent<RectTransform>().sizeDelta.y);
		if(message.gameObject.GetComponent<RectTransform>().sizeDelta.y <= 36)
		{
			message.GetComponent<ContentSizeFitter>().horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
			message.transform.parent.GetComponent<ContentSizeFitter>().horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
			Debug.Log((int)message.transform.parent.GetComponent<RectTransform>().rect.width);
			// For a one-line message, the right padding is 500 minus the bubble width. For
			// example, a width of 180 gives a padding of 320.
			message.transform.parent.parent.GetComponent<VerticalLayoutGroup>().padding = new RectOffset(0, 500-(int)message.transform.parent.GetComponent<RectTransform>().rect.width, 0, 0);
		}
		// Setting the position to (0, 0) moves the scroll view to its bottom edge.
		Scroll.transform.parent.parent.GetComponent<ScrollRect>().normalizedPosition = new Vector2(0, 0);
		n_index += 1;
	}
}
