/*
 * Base behaviour for UI views that keeps two separate states. Visibility is the GameObject's
 * active flag. Interactivity is m_bIsActive, which can switch child buttons and scroll views on or
 * off. Each change calls a virtual hook that subclasses override. InitCanvas binds every child
 * canvas to the main camera and adds a click sound to every button, including inactive ones.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class HView : MonoBehaviour
{
	public bool				ACTIVE_INCLUDE_UGUI;
	public String			Params = string.Empty;

	protected Canvas[] 		m_canvas;

	private bool			m_bDestroyed = false;
	protected bool			m_bIsActive = true;

	public void InitCanvas()
	{
		m_canvas = GetComponentsInChildren<Canvas>();

		for(int i = 0; i < m_canvas.Length; i++)
		{
			m_canvas[i].worldCamera = Camera.main;

			CanvasScaler canvasScale = m_canvas[i].GetComponent<CanvasScaler>();
			if(canvasScale != null)
			{
				// A value of 1 makes the scaler follow screen height only.
				canvasScale.matchWidthOrHeight = 1;
			}
		}

		Button[] buttons = gameObject.GetComponentsInChildren<Button>(true);
		for(int i = 0; i < buttons.Length; i++)
		{
			Button btn = buttons[i];
			btn.onClick.AddListener(delegate { OnButtonSound(btn); });
		}

		ResizePanels();
	}

	public void ResizePanels()
	{

	}
	
	public Boolean IsVisible()
	{
		if(m_bDestroyed == true)
			return false;

		return gameObject.activeSelf;
	}
	
	public void SetVisible(Boolean a_bVisible)
	{
		if(m_bDestroyed == true)
			return;

		if(gameObject.activeSelf != a_bVisible)
		{
			gameObject.SetActive(a_bVisible);
            // The hooks run only when the state really changed, and they read the state after
            // SetActive.
            if (gameObject.activeSelf)
                OnViewVisible();
            else
                OnViewInvisible();
		}
	}

	public void SetActiveIncludeChildren(bool a_bActive, bool a_bForceUpdate = false)
	{
		// a_bForceUpdate reapplies the state and runs the hook even when the value is unchanged.
		if(m_bIsActive != a_bActive || a_bForceUpdate == true)
		{
			m_bIsActive = a_bActive;

			if(ACTIVE_INCLUDE_UGUI == true)
			{
				// Without includeInactive, buttons and scroll views under inactive objects are not
				// found, so their enabled state is left as it was.
				Button[] subButtons = gameObject.GetComponentsInChildren<Button>();
				if(subButtons != null && subButtons.Length > 0)
				{
					for(int i = 0; i < subButtons.Length; i++)
					{
						subButtons[i].enabled = a_bActive;
					}
				}
				
				ScrollRect[] scrollRectList = gameObject.GetComponentsInChildren<ScrollRect>();
				if(scrollRectList != null && scrollRectList.Length > 0)
				{
					for(int i = 0; i < scrollRectList.Length; i++)
					{
						scrollRectList[i].enabled = a_bActive;
					}
				}
			}

			if(m_bIsActive == true)
			{
				OnViewActive();
			}
			else
			{
				OnViewInactive();
			}
		}
	}

	public bool IsActive() { return m_bIsActive; }
	
	public void RefreshButtons()
	{

	}
	
	public void Destroy()
	{
		// The flag is set first because Unity destroys the object only after the frame. Until
		// then, IsVisible returns false and SetVisible does nothing.
		m_bDestroyed = true;
		Destroy(gameObject);
	}

	public virtual void OnViewVisible() { }
	public virtual void OnViewInvisible() { }
	public virtual void OnViewActive() { }
	public virtual void OnViewInactive() { }
	/// <summary>
	/// Default click feedback that runs for every button hooked in InitCanvas. Override it to
	/// change or silence the sound.
	/// </summary>
	public virtual void OnButtonSound(Button a_button) { SoundManager.current.PlayEffect(DataManager.GetDefaultButtonSound(), null, 0f, null); }
	public virtual bool OnBtnEscape() { return true; }
}
