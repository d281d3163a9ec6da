/*
 * Shows a toast with either a plain message or an attendance reward and its icon, and destroys its
 * own object 1.2 seconds after Start.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ToastItemManager : MonoBehaviour {

    public Sprite[] RewardIcons;

	// Use this for initialization
	void Start () {
        Destroy(this.gameObject, 1.2f);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void SetMSG(string a_msg)
    {
        // An empty message is replaced by a Korean notice that no gifts were received.
        if (a_msg == string.Empty)
        {
            a_msg = "받은 선물이 하나도 없습니다.";
        }
        gameObject.GetComponentInChildren<Text>().text = a_msg;
    }

    void SetMSG(AttendanceItem a_item)
    {
        // Extra is shown as the reward name, followed by a Korean suffix saying it was obtained.
        gameObject.GetComponentInChildren<Text>().text = a_item.Extra + "을 획득했습니다!";
        // Any item type containing a comma gets icon 3, the same icon as type 2, and skips
        // parsing.
        if (a_item.ItemType.Contains(","))
        {
            transform.FindChild("Image").GetComponent<Image>().sprite = RewardIcons[3];
        }
        else
        {

            // Types 0, 1 and 10 map to icons 0, 1 and 2, any other number keeps the current
            // sprite, and non-numeric text makes int.Parse throw.
            switch (int.Parse(a_item.ItemType))
            {
                case 0:
                    transform.FindChild("Image").GetComponent<Image>().sprite = RewardIcons[0];
                    break;
                case 1:
                    transform.FindChild("Image").GetComponent<Image>().sprite = RewardIcons[1];
                    break;
                case 2:
                    transform.FindChild("Image").GetComponent<Image>().sprite = RewardIcons[3];
                    break;
                case 10:
                    transform.FindChild("Image").GetComponent<Image>().sprite = RewardIcons[2];
                    break;
            }
        }
                              
    }

}
