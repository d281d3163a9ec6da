/*
 * A MonoBehaviour base that wraps its GameObject's transform and SpriteRenderer with helpers for
 * visibility, colour and alpha (on itself or across its hierarchy), position, rotation, scale and
 * a small sprite table in which slot 0 holds the normal image and slot 1 the active one. Methods
 * that touch the renderer fill SpriteRendererObject lazily from the same GameObject when it is
 * still null. The URL coroutines download a texture and pass the resulting sprite into the same
 * setters. On each LateUpdate of an active object, real elapsed time is measured into m_fDeltaTime
 * before the virtual onLateUpdate runs, so subclass per-frame code can rely on that delta.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HObject : MonoBehaviour
{
	protected float m_fAppliedAlpha = 1.0f;

	public SpriteRenderer SpriteRendererObject;
	public Sprite[] SpriteImages;

	protected float m_fGUIScaleX = 1.0f;
	protected float m_fGUIScaleY = 1.0f;
	protected float m_fAlpha = 1.0f;

	/// <summary>
	/// A value of zero or below marks "no previous frame"; onTimeCheck then seeds it with the
	/// current real time, so the first delta is 0.
	/// </summary>
	protected float m_fLastTime = -1.0f;

	/// <summary>
	/// Plain flag written by SetActive and SetActiveIncludeChildren; it does not change the
	/// GameObject's own active state.
	/// </summary>
	protected bool m_bActive = true;

	protected Rect m_rcDrawRect = new Rect (0, 0, 1, 1);

	/// <summary>
	/// When true, m_fDeltaTime keeps advancing even while Time.timeScale is 0.
	/// </summary>
	public bool bUseRealTime = false;

	protected object m_objCallbackArgument; // 콜백 함수에 넘겨줄 인자
	protected float m_fDeltaTime;    	    // 프레임과 프레임 사이의 간격
	protected bool m_bApplyCrop; 	  	    // 보여주기 크기에 맞게 잘라낸다.

	protected object m_objTag; // Object에 속성을 줄 수 있다.
	protected object m_objTag2;// 두번째 속성이 필요할 때 사용.
			
    public delegate void CallbackFunc();
    public delegate void CallbackFuncArg(object a_objArgument);
    public delegate void CallbackFuncArgInt(int a_objArgument);
	
	public void SetTag(object a_obj)
	{
		m_objTag = a_obj;
	}
	
	public void SetTag2(object a_obj)
	{
		m_objTag2 = a_obj;
	}
	
	public object GetTag()
	{
		return m_objTag;
	}

	public object GetTag2()
	{
		return m_objTag2;
	}
	
	public void SetArgument(object a_objCallbackArgument)
	{
		m_objCallbackArgument = a_objCallbackArgument;
	}
	
	public object GetArgument()
	{
		return m_objCallbackArgument;
	}
						
	/// <summary>
	/// Activates or deactivates the GameObject; showing it also resets the SpriteRenderer colour to
	/// opaque white, which discards an earlier tint or alpha without updating m_fAlpha.
	/// </summary>
	public void SetVisible(bool a_bVisible)
	{
		gameObject.SetActive(a_bVisible);
		if(a_bVisible == true)
		{
			SpriteRenderer spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
			if(spriteRenderer != null)
			{
				spriteRenderer.color = new Color(1, 1, 1, 1);
			}
		}
	}
	
	public bool GetVisible()
	{
		return gameObject.activeSelf;
	}
	
	/// <summary>
	/// Same result as GetVisible; activeSelf reflects only this object's flag, not whether a parent
	/// is inactive.
	/// </summary>
	public bool IsVisible()
	{
		return gameObject.activeSelf;
	}
	
	// 잠시 Active를 풀 경우 사용.
	private bool m_bActiveLock = false;
    /// <summary>
    /// Ignored while SetActiveLock(true) is in force.
    /// </summary>
    public void SetActive(bool a_bActive)
    {
		if ( m_bActiveLock ) return;
        m_bActive = a_bActive;
    }
	
	// 잠시 Active를 풀 경우 사용.
	public void SetActiveLock(bool a_bLock)
    {
        m_bActiveLock = a_bLock;
    }
	
	/// <summary>
	/// Writes its own flag directly and so bypasses the lock. GetComponentsInChildren also returns
	/// this object, so its SetActive runs again, and children that are locked keep their value.
	/// Inactive children are not found, so they are skipped.
	/// </summary>
	public void SetActiveIncludeChildren(bool a_bActive)
    {
        m_bActive = a_bActive;
		HObject[] hObject = gameObject.GetComponentsInChildren<HObject>();
		for ( int i = 0; i < hObject.Length; ++i )
		{
			hObject[i].SetActive(a_bActive);
		}
    }
		
    public void SetColor(Color a_color)
    {
        if (SpriteRendererObject == null)
        {
            SpriteRendererObject = GetComponent<SpriteRenderer>();
        }

        SpriteRendererObject.color = a_color;
    }
	
	/// <summary>
	/// Every SpriteRenderer found in the hierarchy, this one included, gets the full colour;
	/// m_fAlpha is left unchanged.
	/// </summary>
	public void SetColorIncludeChildren(Color a_color)
    {
		SpriteRenderer[] sprRenderer = gameObject.GetComponentsInChildren<SpriteRenderer>();
		for ( int i = 0; i < sprRenderer.Length; ++i )
		{
			sprRenderer[i].color = a_color;
		}
    }
	
	public Color GetColor()
	{
        if (SpriteRendererObject == null)
        {
            SpriteRendererObject = GetComponent<SpriteRenderer>();
        }

        return SpriteRendererObject.color;
	}

	public float GetAlpha()
	{
		return m_fAlpha;
	}
	
	/// <summary>
	/// Keeps the current RGB and replaces only alpha; m_fAlpha remembers the value for GetAlpha.
	/// </summary>
	public void SetAlpha(float a_fAlpha)
	{
		m_fAlpha = a_fAlpha;
		
        if (SpriteRendererObject == null)
        {
            SpriteRendererObject = GetComponent<SpriteRenderer>();
        }

        SpriteRendererObject.color = new Color(SpriteRendererObject.color.r, SpriteRendererObject.color.g, SpriteRendererObject.color.b, a_fAlpha);
	}
	
	/// <summary>
	/// Only SpriteRenderer and UI Text components get the new alpha; other UI graphics such as
	/// Image keep theirs.
	/// </summary>
	public void SetAlphaIncludeChildren(float a_fAlpha)
	{
		m_fAlpha = a_fAlpha;
				
		SpriteRenderer[] sprRenderer = gameObject.GetComponentsInChildren<SpriteRenderer>();

		for (int i = 0; i < sprRenderer.Length; ++i)
		{
			Color color = new Color(sprRenderer[i].color.r, sprRenderer[i].color.g, sprRenderer[i].color.b, a_fAlpha); 
			sprRenderer[i].color = color;
		}
		
		UnityEngine.UI.Text[] uiText = gameObject.GetComponentsInChildren<UnityEngine.UI.Text>();
		for ( int i = 0; i < uiText.Length; ++i )
		{
			Color color = new Color(uiText[i].color.r, uiText[i].color.g, uiText[i].color.b, a_fAlpha); 
			uiText[i].color = color;
		}
	}

    // GetSpriteRect는 월드 좌표를 스크린좌표로 바꾼다.
    public Rect GetSpriteRect(int a_nSpriteIndex = -1)
    {
        if (SpriteRendererObject == null)
        {
            SpriteRendererObject = GetComponent<SpriteRenderer>();
        }

        // A negative index measures the sprite currently shown; otherwise the entry from
        // SpriteImages is used.
        Sprite spr = (a_nSpriteIndex < 0 ? SpriteRendererObject.sprite : SpriteImages[a_nSpriteIndex]);

        // Screen position of the object's pivot, with depth dropped.
        Vector3 vt3Pos = Camera.main.WorldToScreenPoint(new Vector3(transform.position.x, transform.position.y, 0.0f));
        // Size is the sprite's pixel rect multiplied by the world scale.
        Vector3 vt3Scale = new Vector3(spr.rect.width * transform.lossyScale.x, spr.rect.height * transform.lossyScale.y, 0.0f);
        Rect rcRect = new Rect(vt3Pos.x, vt3Pos.y, vt3Scale.x, vt3Scale.y);

        // The size is then scaled by the ratio of HScreen's scale to HCamera.Scale on each axis.
        rcRect.width  *= (HScreen.GetScaleX()/HCamera.Scale);
        rcRect.height *= (HScreen.GetScaleY()/HCamera.Scale);

        // 왼쪽 아래 포지션으로 조정
        rcRect.x -= rcRect.width / 2;
        // With the pivot at (400, 300), a 100 by 50 sprite and all scales at 1, the result is
        // (350, 275, 100, 50).
        rcRect.y -= rcRect.height / 2;

        return rcRect;
    }

	/// <summary>
	/// Builds the rotation from z only, so any local x or y rotation is replaced.
	/// </summary>
	public void SetRotate(float a_fDegree)
	{
		Quaternion quater = new Quaternion();
		quater.eulerAngles = new Vector3(0, 0, a_fDegree);
		transform.localRotation = quater;
	}
		
	/// <summary>
	/// Transform.Translate defaults to local space, so the move follows the object's rotation.
	/// </summary>
	public void Translate(float a_fX, float a_fY)
	{
		gameObject.transform.Translate(new Vector3(a_fX, a_fY, 0.0f));
	}
	
	/// <summary>
	/// World position, with z forced to 0.
	/// </summary>
	public void SetPos(float a_fX, float a_fY)
	{
		gameObject.transform.position = new Vector3(a_fX, a_fY, 0.0f);
	}
	
	/// <summary>
	/// The z scale is set to 0.
	/// </summary>
	public void SetScale(float a_fScaleX, float a_fScaleY)
	{
		gameObject.transform.localScale = new Vector3(a_fScaleX, a_fScaleY, 0.0f);
	}
	
	public GameObject GetGameObject()
	{
		return gameObject;
	}
	
	public Transform GetTransform()
	{
		return gameObject.transform;
	}

	/// <summary>
	/// A missing renderer or an index outside SpriteImages is silently ignored.
	/// </summary>
	public void SetSprite(int a_nIndex)
	{
        if (SpriteRendererObject == null)
        {
            SpriteRendererObject = GetComponent<SpriteRenderer>();
        }

        if (SpriteRendererObject != null && 
			a_nIndex >= 0 && a_nIndex < SpriteImages.Length)
		{
			SpriteRendererObject.sprite = SpriteImages[a_nIndex];
		}
	}
	
	/// <summary>
	/// Grows the table to at least two slots, stores the image in slot 0, clears slot 1 and
	/// displays slot 0.
	/// </summary>
	public void SetSprite(Sprite a_ttImage)
	{
		if(SpriteImages.Length < 2)
		{
			SpriteImages = new Sprite[2];
		}
		
		SpriteImages[0] = a_ttImage;
		SpriteImages[1] = null;
		SetSprite(0);
	}
	
	/// <summary>
	/// Replaces the table reference; a null or empty array leaves the displayed sprite as it was.
	/// </summary>
	public void SetSprite(Sprite[] a_ttImage)
	{
        SpriteImages = a_ttImage;

        if (SpriteRendererObject == null)
        {
            SpriteRendererObject = GetComponent<SpriteRenderer>();
        }

        if (SpriteImages != null && SpriteImages.Length > 0)
        {
            SpriteRendererObject.sprite = SpriteImages[0];
        }
	}
	
	/// <summary>
	/// Only stores the image; call SetSprite(0) to display it.
	/// </summary>
	public void SetSpriteNormal(Sprite a_ttNormal)
	{
		if(SpriteImages.Length < 1)
		{
			SpriteImages = new Sprite[2];
		}
        
		SpriteImages[0] = a_ttNormal;
	}
	
	/// <summary>
	/// Only stores slot 1; the displayed sprite does not change.
	/// </summary>
	public void SetSpriteActive(Sprite a_ttActive)
	{
		if(SpriteImages.Length < 2)
		{
			SpriteImages = new Sprite[2];
		}
		
		SpriteImages[1] = a_ttActive;
	}
	
	/// <summary>
	/// Stores both slots without displaying either.
	/// </summary>
	public void SetSprite(Sprite a_ttNormal, Sprite a_ttActive)
	{
		if(SpriteImages.Length < 2)
		{
			SpriteImages = new Sprite[2];
		}
		
		SpriteImages[0] = a_ttNormal;
		SpriteImages[1] = a_ttActive;
	}
	
	/// <summary>
	/// Must be run through StartCoroutine. A null or empty URL ends at once; on a download error
	/// nothing changes. On success the whole texture becomes a centre-pivoted sprite and is shown
	/// through SetSprite(Sprite).
	/// </summary>
	public IEnumerator SetSpriteFromURL(string a_strURL)
	{
		if(a_strURL != null && a_strURL.Length > 0)
		{
			WWW www = new WWW(a_strURL);
			yield return www;
			if(string.IsNullOrEmpty(www.error))
				SetSprite(Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0.5f, 0.5f)));
			www.Dispose();
		}
	}
	
	/// <summary>
	/// Stores the downloaded sprite in slot 0 only and does not display it.
	/// </summary>
	public IEnumerator SetNormalSpriteFromURL(string a_strURLNormal)
	{
		if(a_strURLNormal != null && a_strURLNormal.Length > 0)
		{
			WWW www = new WWW(a_strURLNormal);
			yield return www;
			if(string.IsNullOrEmpty(www.error))
				SetSpriteNormal(Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0.5f, 0.5f)));
			www.Dispose();
		}
	}
	
	public IEnumerator SetActiveSpriteFromURL(string a_strURLActive)
	{
		if(a_strURLActive != null && a_strURLActive.Length > 0)
		{
			WWW www = new WWW(a_strURLActive);
			yield return www;
			if(string.IsNullOrEmpty(www.error))
				SetSpriteActive(Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0.5f, 0.5f)));
			www.Dispose();
		}
	}
	
	/// <summary>
	/// Downloads one after the other, normal first; a failed first download does not stop the
	/// second.
	/// </summary>
	public IEnumerator SetSpriteFromURL(string a_strURLNormal, string a_strURLActive)
	{
		if(a_strURLNormal != null && a_strURLNormal.Length > 0)
		{
			WWW www = new WWW(a_strURLNormal);
			yield return www;
			if(string.IsNullOrEmpty(www.error))
				SetSpriteNormal(Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0.5f, 0.5f)));
			www.Dispose();
		}
		
		if(a_strURLActive != null && a_strURLActive.Length > 0)
		{
			WWW www = new WWW(a_strURLActive);
			yield return www;
			if(string.IsNullOrEmpty(www.error))
				SetSpriteActive(Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0.5f, 0.5f)));
			www.Dispose();
		}
	}
	
	/// <summary>
	/// Reads the slots directly with no bounds check.
	/// </summary>
	public Sprite GetSpriteNormal()
	{
		return SpriteImages[0];
	}
	
	public Sprite GetSpriteActive()
	{
		return SpriteImages[1];
	}
	
	public void SetUseRealTime(bool a_bUseRealTime)
	{
		bUseRealTime = a_bUseRealTime;
	}
	
	/// <summary>
	/// Sets m_fDeltaTime to the real time since the previous call, capped at Time.maximumDeltaTime.
	/// For example, if 0.5 s passed and the cap is 0.25, the delta is 0.25. It is 0 while
	/// Time.timeScale is 0, unless bUseRealTime is set.
	/// </summary>
	void onTimeCheck()
	{
		if (m_fLastTime <= 0.0f)
			m_fLastTime = Time.realtimeSinceStartup;
		
		if (bUseRealTime == false && Time.timeScale <= 0.0f)
		{
			m_fDeltaTime = 0;
		}
		else
		{
			m_fDeltaTime = Time.realtimeSinceStartup - m_fLastTime;
			
			if (m_fDeltaTime > Time.maximumDeltaTime)
			{
				m_fDeltaTime = Time.maximumDeltaTime;
			}
			else if (m_fLastTime < 0.0f)
			{
				m_fLastTime = 0.0f;
			}
		}

		// Updated on every path, so after a pause the next delta covers only one frame instead of
		// the whole pause.
		m_fLastTime = Time.realtimeSinceStartup;
	}
	
	/// <summary>
	/// Empty by default; subclasses override it for work that needs the fresh m_fDeltaTime.
	/// </summary>
	protected virtual void onLateUpdate() { }
		
	/// <summary>
	/// Fills the renderer lazily before the hook, so overrides can use SpriteRendererObject.
	/// </summary>
	void LateUpdate()
	{	
        if(gameObject.activeSelf == false)
        {
            return;
        }

        if (SpriteRendererObject == null)
        {
            SpriteRendererObject = GetComponent<SpriteRenderer>();
        }

		// 이전 프레임과의 경과 시간을 구한다.  
		onTimeCheck();
		
		// 업데이트 할 내용이 있으면 넣는다.
		onLateUpdate();
	}
}
