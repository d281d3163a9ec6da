/*
 * Shows one sprite from SpriteActor5Info at a time in the child named Image. The previous and next
 * buttons move the shared n_index within the array's bounds.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class UIHeroInfo : HView 
{
	#region DEBUG
	public static bool DEBUG_MODE = false;
	#endregion

	public Sprite[] SpriteActor5Info;
	int n_index = 0;
	private void ShowInfoPopup(int n_hero)
	{
		n_index = n_hero;
		this.transform.FindChild ("Image").GetComponent<Image> ().sprite = SpriteActor5Info[n_index];
	}

	public void UnShowInfoPopup()
	{
		this.gameObject.SetActive(false);
		// Closing hides this panel, and it also destroys the parent when the parent's name
		// contains Door.
		if (this.transform.parent.name.Contains("Door"))
			Destroy(this.transform.parent.gameObject);
	}

	public void OnPreBtn()
	{
		if(n_index > 0)
		{
			n_index -= 1;
			ShowInfoPopup(n_index);
		}
	}
	public void OnNextBtn()
	{
		if(n_index < SpriteActor5Info.Length - 1)
		{
			n_index += 1;
			ShowInfoPopup(n_index);
		}
	}
}
