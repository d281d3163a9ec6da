/*
 * Swaps an Image between two sprites on each click and keeps the on/off flag and the shown sprite
 * in step. Start finds the Image if none is set and adds OnBtnClick only when the Button has no
 * listeners set in the inspector. A click flips the flag, redraws, then passes the new state to
 * Callback.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class HButtonToggle : MonoBehaviour
{
	public delegate void CallbackFuncButtonToggle(bool a_bSpriteOn, HButtonToggle a_obj);

	public Image					ImageTarget;
	public Sprite					SprSpriteOn;
	public Sprite					SprSpriteOff;

	[SerializeField] bool			m_SpriteOn;
	public bool SpriteOn {
		get { return m_SpriteOn; }
		// Setting this redraws the sprite but, unlike a click, does not call Callback.
		set { m_SpriteOn = value; UpdateView(); }
	}

	public CallbackFuncButtonToggle	Callback;

	// Use this for initialization
	void Start()
	{
		if(ImageTarget == null) {
			ImageTarget = GetComponent<Image>();
		}
		
		Button button = GetComponent<Button>();
		if(button != null && button.onClick.GetPersistentEventCount() < 1) {
			button.onClick.AddListener(OnBtnClick);
		}
		ImageTarget.sprite = SprSpriteOn;
		UpdateView();
	}

	public void UpdateView()
	{
		ImageTarget.sprite = m_SpriteOn ? SprSpriteOn : SprSpriteOff;
	}

	public void OnBtnClick()
	{
		m_SpriteOn = !m_SpriteOn;
		UpdateView();

		if(Callback != null) {
			Callback(m_SpriteOn, this);
		}
	}
}
