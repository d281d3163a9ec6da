/*
 * One episode button on the Vz main page. UpdateItem shows the episode number, picks the owned or
 * locked sprite, and marks the episode currently in play. Tapping an owned episode loads its story
 * data behind a loading popup and opens the Vz game view; tapping any other episode starts a
 * purchase.
 */
using UnityEngine;

using UnityEngine.UI;

public class MainPageViewSubItem : MonoBehaviour
{
	public VzNovelSerialItem NovelSerialItem;
	
	public HUSprite SprBtn;
	public GameObject SprCheck;
	public Text TextScene;

	/// <summary>
	/// Does nothing until NovelSerialItem is assigned. Sprite 0 means owned and sprite 1 means
	/// locked. The check mark shows only on an owned episode whose number equals the game's current
	/// scene number.
	/// </summary>
	public void UpdateItem()
	{
		if(NovelSerialItem == null)
			return;
		
		TextScene.text = NovelSerialItem.nSerialSeqNo + "화"; 
		
		if (DataManager.shared().appData.user.HasScene(NovelSerialItem.nSerialSeqNo) == true)
		{
			SprBtn.SetSprite(0);
			
			if(DataManager.shared().appData.game.nSceneNo == NovelSerialItem.nSerialSeqNo)
			{
				SprCheck.SetActive(true);
			}
			else
			{
				SprCheck.SetActive(false);		
			}
		}
		else
		{
			SprBtn.SetSprite(1);

			SprCheck.SetActive(false);		
		}
			

	}

	public void OnBtnItem()
	{
		if(DataManager.shared().appData.user.HasScene(NovelSerialItem.nSerialSeqNo) == true)
		{
			SuperView.current.ShowPopupLoading(true);
			// The loading popup stays up until OnStartNovelSerialResult runs.
			NovelSerialItem.InitStoryData(1, OnStartNovelSerialResult);
		}
		else
		{
			AppManager.current.BuyScene(NovelSerialItem.nSerialSeqNo);
		}
	}
	
	public void OnStartNovelSerialResult(bool a_bResult)
	{
		// The loading popup is hidden in both outcomes, but the game view is pushed only when
		// loading succeeded.
		if(a_bResult == true)
		{
			SuperView.current.HidePopupLoading();
			SuperView.current.PushVzGameView(NovelSerialItem);
		}
		else
		{
			SuperView.current.HidePopupLoading();
		}
	}	

}
