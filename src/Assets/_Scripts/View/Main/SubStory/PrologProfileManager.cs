/*
 * Shows one character's profile card. SetAvatar picks the background, profile art and layered
 * body, face and head sprites from a character number, and fills the face's frame animation with a
 * 50-frame loop. A click handler arms the card through isDelete, and Onbtn then asks the running
 * UIGame for the next step and destroys the card, so OnCilck must run before Onbtn has any effect.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrologProfileManager : MonoBehaviour
{
	private DataManager.AppData m_appData;

	public Image Body;
	public Image Face;
	public Image Head;
	public Image BG;
	public Image Profile;

	public Sprite[] BGs;
	public Sprite[] Profiles;
	private bool isDelete;

	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}

	/// <summary>
	/// a_num is 1-based: Profiles uses a_num - 1, while the sprite prefix is the letter a_num
	/// places after 'a', so 1 gives "b" ("b_body0", "b4_1") and 5 gives "f".
	/// </summary>
	public void SetAvatar(int a_num)
	{
		m_appData = DataManager.shared().appData;
		this.BG.sprite = ResManager.shared().LoadSprite("ph" + a_num + "_bg").sprite;
		this.Profile.sprite = Profiles[a_num - 1];
		string prefix = ((char)('a' + a_num)).ToString();
		ResManager.LoadSpriteItem m_Body = null;
		m_Body = ResManager.shared().LoadSprite(prefix + "_body0");

		ResManager.LoadSpriteItem m_Face = ResManager.shared().LoadSprite(prefix + "4_1");
		ResManager.LoadSpriteItem m_Head = null;
		// Only character 5 gets a head sprite; for every other number the Head object is destroyed
		// further down, so it is gone for the rest of the card's life.
		if (a_num == 5)
		{
			m_Head = ResManager.shared().LoadSprite(prefix + "_head0");
		}
		// On an inactive card the sprites are loaded but none are applied.
		if (gameObject.activeSelf == true)
		{
			if (m_Head != null)
			{
				// Scale is set uniformly from fSprRenScaleActor, then SetNativeSize sizes the
				// image from the sprite, then rcPos from the resource entry places it.
				Head.transform.localScale = new Vector3(m_appData.appValue.fSprRenScaleActor, m_appData.appValue.fSprRenScaleActor, m_appData.appValue.fSprRenScaleActor);
				Head.sprite = m_Head.sprite;
				Head.SetNativeSize();
				Head.transform.localPosition = new Vector2(m_Head.rcPos.x, m_Head.rcPos.y);
			}
			else
			{
				Destroy(Head.gameObject);
			}

			if (m_Body != null)
			{
				Body.transform.localScale = new Vector3(m_appData.appValue.fSprRenScaleActor, m_appData.appValue.fSprRenScaleActor, m_appData.appValue.fSprRenScaleActor);
				Body.sprite = m_Body.sprite;
				Body.SetNativeSize();
				Body.transform.localPosition = new Vector2(m_Body.rcPos.x, m_Body.rcPos.y);
			}
			if (m_Face != null)
			{
				Face.sprite = m_Face.sprite;
				Face.SetNativeSize();
				Face.transform.localScale = new Vector3(m_appData.appValue.fSprRenScaleActor, m_appData.appValue.fSprRenScaleActor, m_appData.appValue.fSprRenScaleActor);
				// Frames 1 and 4 use the "_2" image, frames 2 and 3 use "_3", and the other 46
				// frames use "_1", so the face changes only over frames 1 to 4 and holds the first
				// image for the rest of the loop.
				Face.GetComponent<HFrameAnimation>().SpriteImages = new Sprite[50];
				Sprite[] faceImage = new Sprite[3];
				faceImage[0] = ResManager.shared().LoadSprite(prefix + "4_1").sprite;
				faceImage[1] = ResManager.shared().LoadSprite(prefix + "4_2").sprite;
				faceImage[2] = ResManager.shared().LoadSprite(prefix + "4_3").sprite;
				for (int i = 0; i < 50; i++)
				{
					if (i == 1 || i == 4)
						Face.GetComponent<HFrameAnimation>().SpriteImages[i] = faceImage[1];
					else if (i == 2 || i == 3)
						Face.GetComponent<HFrameAnimation>().SpriteImages[i] = faceImage[2];
					else
						Face.GetComponent<HFrameAnimation>().SpriteImages[i] = faceImage[0];
				}
				Face.transform.localPosition = new Vector2(m_Face.rcPos.x, m_Face.rcPos.y);
			}
		}
	}

	/// <summary>
	/// Only sets the flag that Onbtn checks; nothing is removed here.
	/// </summary>
	void OnCilck()
	{
		isDelete = true;
	}

	public void Onbtn()
	{
		if (isDelete)
		{
			// The game view is found by its instantiated object name; ShowNext runs before the
			// card destroys itself.
			GameObject.Find("UIGame(Clone)").GetComponent<UIGame>().ShowNext();
			Destroy(gameObject);
		}
	}
}
