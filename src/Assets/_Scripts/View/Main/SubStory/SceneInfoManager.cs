using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fills a title card's background, title, character illustration and tinted shadow from a hero
/// number and a scene number.
/// </summary>
public class SceneInfoManager : MonoBehaviour
{
	public Image BGImg;
	public Image CharaImg;
	public Image ShadowImg;
	public Image TitleImg;

	public Sprite[] BGImgs;
	public Sprite[] CharaImgs;
	public Sprite[] ShadowImgs;
	public Sprite[] TitleImgs;
    
	/// <summary>
	/// Branches are checked in order, so isReplay wins over any scene number; for example, a replay
	/// of scene 20 still gets "ep_title_bg" and TitleImgs[0]. TitleImgs needs at least five
	/// entries, since indexes 0 to 4 are used.
	/// </summary>
	public void SetSceneInfo(int a_HeroNum, int a_SceneNum, bool isReplay = false)
	{
		if (isReplay)
		{
			BGImg.sprite = ResManager.shared().LoadSprite("ep_title_bg").sprite;
			TitleImg.sprite = TitleImgs[0];
			ShadowImg.color = new Color32(0x66, 0xAA, 0xFF, 255);
		}
		else if (a_SceneNum == 20)
		{
			BGImg.sprite = ResManager.shared().LoadSprite("ending_title_bg").sprite;
			TitleImg.sprite = TitleImgs[3];
			ShadowImg.color = new Color32(0x66, 0xAA, 0xFF, 255);
		}
		else if (a_SceneNum == 4 || a_SceneNum == 14 || a_SceneNum == 9)
		{
			BGImg.sprite = ResManager.shared().LoadSprite("date_title_bg").sprite;
			TitleImg.sprite = TitleImgs[2];
			ShadowImg.color = new Color32(252, 204, 231, 255);
		}
		else if (a_SceneNum == 12)
		{
			BGImg.sprite = ResManager.shared().LoadSprite("event_title_bg").sprite;
			TitleImg.sprite = TitleImgs[1];
			ShadowImg.color = new Color32(214, 200, 254, 255);
		}
		else if (a_SceneNum == 1)
		{
			// Scene 1 leaves BGImg's sprite as it was and stops the Animator instead.
			this.gameObject.GetComponent<Animator>().enabled = false;
			TitleImg.sprite = TitleImgs[4];
			ShadowImg.color = new Color32(0x66, 0xAA, 0xFF, 255);
		}
		else
		{
			BGImg.sprite = ResManager.shared().LoadSprite("ep_title_bg").sprite;
			TitleImg.sprite = TitleImgs[0];
			ShadowImg.color = new Color32(0x66, 0xAA, 0xFF, 255);
		}
		// Sprite names append the hero number to a fixed prefix, so hero 3 loads "title_illust03"
		// and hero 12 loads "title_illust012".
		CharaImg.sprite = ResManager.shared().LoadSprite("title_illust0" + a_HeroNum).sprite;
		ShadowImg.sprite = ResManager.shared().LoadSprite("date_shadow0" + a_HeroNum).sprite;
		// This check ignores isReplay, so a replay of scene 1 still hides both images.
		if (a_SceneNum == 1)
		{
			CharaImg.gameObject.SetActive(false);
			ShadowImg.gameObject.SetActive(false);
		}
		else
		{
			CharaImg.gameObject.SetActive(true);
			ShadowImg.gameObject.SetActive(true);
		}
		// Runs last, so a hero number below 1 overrides every branch above with the scene-1 look,
		// after both sprite loads have already run.
		if (a_HeroNum < 1)
		{
			this.gameObject.GetComponent<Animator>().enabled = false;
			TitleImg.sprite = TitleImgs[4];
			ShadowImg.color = new Color32(0x66, 0xAA, 0xFF, 255);
			CharaImg.gameObject.SetActive(false);
			ShadowImg.gameObject.SetActive(false);
		}
	}
}
