/*
 * A base MonoBehaviour for UI elements that wraps a UI Image and a sprite array, where slot 0
 * holds the normal sprite and slot 1 the active one. It adds helpers for visibility, colour and
 * alpha, transform changes, tags and a callback argument. Most members look up the Image with
 * GetComponent the first time they need it. Coroutines can download sprites with WWW into the
 * normal or active slot. Each LateUpdate on an active object measures a real-time frame delta,
 * then calls the virtual onLateUpdate hook.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class HUObject : MonoBehaviour
{
    public delegate void CallbackFunc();
    public delegate void CallbackFuncArg(object a_objArgument);
    public delegate void CallbackFuncArgInt(int a_objArgument);
    
    protected float m_fAppliedAlpha = 1f;
    protected float m_fGUIScaleX = 1f;
    protected float m_fGUIScaleY = 1f;
    protected float m_fAlpha = 1f;
    /// <summary>
    /// A value of 0 or below means no frame has been timed yet; onTimeCheck then starts timing from
    /// the current moment.
    /// </summary>
    protected float m_fLastTime = -1f;
    /// <summary>
    /// Real seconds since the last LateUpdate, capped at Time.maximumDeltaTime. It is zero while
    /// Time.timeScale is 0, unless bUseRealTime is set.
    /// </summary>
    protected float m_fDeltaTime;
    protected bool m_bApplyCrop;
    protected Rect m_rcDrawRect = new Rect(0f, 0f, 1f, 1f);
    /// <summary>
    /// A logical flag kept apart from the GameObject's active state; SetActive changes it only
    /// while unlocked.
    /// </summary>
    protected bool m_bActive = true;
    protected object m_objCallbackArgument;

    protected object m_objTag;
    protected object m_objTag2;

    public UnityEngine.UI.Image image;
    /// <summary>
    /// The setters below treat index 0 as the normal sprite and index 1 as the active one.
    /// </summary>
    public Sprite[] SpriteImages;

    public bool bUseRealTime = false;

    private bool m_bActiveLock;

    public void SetTag(object a_obj)
    {
        this.m_objTag = a_obj;
    }

    public void SetTag2(object a_obj)
    {
        this.m_objTag2 = a_obj;
    }

    public object GetTag()
    {
        return this.m_objTag;
    }

    public object GetTag2()
    {
        return this.m_objTag2;
    }

    public void SetArgument(object a_objCallbackArgument)
    {
        m_objCallbackArgument = a_objCallbackArgument;
    }

    public object GetArgument()
    {
        return m_objCallbackArgument;
    }

    public void SetVisible(bool a_bVisible)
    {
        // When the object is shown, any SpriteRenderer on it is reset to opaque white, which drops
        // tint or alpha set earlier.
        gameObject.SetActive(a_bVisible);

        if (a_bVisible == true)
        {
            SpriteRenderer spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
            if (spriteRenderer != null)
            {
                spriteRenderer.color = new Color(1, 1, 1, 1);
            }
        }
    }

    public bool GetVisible()
    {
        return gameObject.activeSelf;
    }

    public bool IsVisible()
    {
        return gameObject.activeSelf;
    }

    public void SetActive(bool a_bActive)
    {
        // While locked, SetActive calls are ignored; SetActiveIncludeChildren still sets this
        // object's own flag directly.
        if (m_bActiveLock)
            return;

        m_bActive = a_bActive;
    }

    public void SetActiveLock(bool a_bLock)
    {
        m_bActiveLock = a_bLock;
    }

    public void SetActiveIncludeChildren(bool a_bActive)
    {
        m_bActive = a_bActive;

        // GetComponentsInChildren also returns this object, and by default skips inactive
        // children, so hidden HUObjects keep their flag.
        HUObject[] arChildren = gameObject.GetComponentsInChildren<HUObject>();

        for (int i = 0; i < arChildren.Length; ++i)
        {
            arChildren[i].SetActive(a_bActive);
        }
    }

    public void SetColor(Color a_color)
    {
        if (image == null)
            image = GetComponent<Image>();
        image.color = a_color;
    }

    /// <summary>
    /// Only SpriteRenderers change here; SetColor is the path for the Image.
    /// </summary>
    public void SetColorIncludeChildren(Color a_color)
    {
        SpriteRenderer[] arChildren = gameObject.GetComponentsInChildren<SpriteRenderer>();

        for (int i = 0; i < arChildren.Length; ++i)
        {
            arChildren[i].color = a_color;
        }
    }

    public Color GetColor()
    {
        if (image == null)
            image = GetComponent<Image>();
        return image.color;
    }

    public float GetAlpha()
    {
        return m_fAlpha;
    }

    public void SetAlpha(float a_fAlpha)
    {
        m_fAlpha = a_fAlpha;

        if (image == null)
            image = GetComponent<Image>();
        // Keeps the Image's RGB and replaces only its alpha; m_fAlpha remembers the value for
        // GetAlpha.
        image.color = new Color(image.color.r, image.color.g, image.color.b, a_fAlpha);
        
    }

    public void SetAlphaIncludeChildren(float a_fAlpha)
    {
        m_fAlpha = a_fAlpha;

        // The alpha goes to SpriteRenderers and Text components only, not to the Image.
        SpriteRenderer[] arChildren = gameObject.GetComponentsInChildren<SpriteRenderer>();

        for (int i = 0; i < arChildren.Length; ++i)
        {
            Color curColor = new Color(arChildren[i].color.r, arChildren[i].color.g, arChildren[i].color.b, a_fAlpha);
            arChildren[i].color = curColor;
        }

        Text[] arChildrenLable = gameObject.GetComponentsInChildren<Text>();

        for (int i = 0; i < arChildrenLable.Length; ++i)
        {
            Color curColor = new Color(arChildrenLable[i].color.r, arChildrenLable[i].color.g, arChildrenLable[i].color.b, a_fAlpha);
            arChildrenLable[i].color = curColor;
        }
    }

    /// <summary>
    /// 월드좌표값이 아니라 스크린좌표값이다.
    /// </summary>
    public Rect GetSpriteRect(int a_nSpriteIndex = -1)
    {
        if (image == null)
            image = GetComponent<Image>();
        // -1 measures the sprite now shown; any other index reads SpriteImages directly.
        Sprite sprImage = (a_nSpriteIndex < 0) ? image.sprite : SpriteImages[a_nSpriteIndex];
        // The centre of the transform is mapped to screen pixels by the main camera, and the size
        // is the sprite's pixel rect times the world scale.
        Vector3 vtScreenPos = Camera.main.WorldToScreenPoint(new Vector3(transform.position.x, transform.position.y, 0f));
        Vector3 vtSize = new Vector3(sprImage.rect.width * transform.lossyScale.x, sprImage.rect.height * transform.lossyScale.y, 0f);
        Rect rcSprite = new Rect(vtScreenPos.x, vtScreenPos.y, vtSize.x, vtSize.y);
        rcSprite.width *= HScreen.GetScaleX() / HCamera.Scale;
        rcSprite.height *= HScreen.GetScaleY() / HCamera.Scale;
        // Moves the origin from the centre to the lower-left corner: a centre at (400, 300) with
        // size 100x50 gives x 350, y 275.
        rcSprite.x -= rcSprite.width / 2;
        rcSprite.y -= rcSprite.height / 2;
        return rcSprite;
    }

    public void SetRotate(float a_fDegree)
    {
        UnityEngine.Quaternion stRotation;
        stRotation = new UnityEngine.Quaternion();
        // Sets an absolute z rotation, replacing any x or y rotation.
        stRotation.eulerAngles = new UnityEngine.Vector3(0f, 0f, a_fDegree);

        transform.localRotation = stRotation;
    }

    public void Translate(float a_fX, float a_fY)
    {
        // Transform.Translate moves in the object's local space by default.
        gameObject.transform.Translate(new Vector3(a_fX, a_fY, 0f));
    }

    public void SetPos(float a_fX, float a_fY)
    {
        // Sets the world position and always forces z to 0.
        gameObject.transform.position = new Vector3(a_fX, a_fY, 0f);
    }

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

    public void SetSprite(int a_nIndex)
    {
        if (image == null)
            image = GetComponent<Image>();
        // An index outside the array is ignored, so the shown sprite stays as it is.
        if (image != null && a_nIndex >= 0 && a_nIndex < SpriteImages.Length)
            image.sprite = SpriteImages[a_nIndex];
    }

    public void SetSprite(Sprite a_ttImage)
    { 
        // Grows the array to two slots when needed, puts the sprite in slot 0, clears the active
        // slot and shows it. Longer arrays keep their extra entries.
        if (SpriteImages.Length < 2)
        {
            SpriteImages = new Sprite[2];
        }

        SpriteImages[0] = a_ttImage;
        SpriteImages[1] = null;
        SetSprite(0);
    }

    public void SetSprite(Sprite[] a_ttImage)
    {
        // The array is stored by reference; if it is null or empty, the displayed sprite is left
        // unchanged.
        SpriteImages = a_ttImage;
        if (image == null)
            image = GetComponent<Image>();
        if (SpriteImages != null && SpriteImages.Length > 0)
            image.sprite = SpriteImages[0];
    }

    public void SetSpriteNormal(Sprite a_ttNormal)
    {
        // Stores the sprite without showing it; the array is created only when it is empty.
        if (SpriteImages.Length < 1)
        {
            SpriteImages = new Sprite[2];
        }

        SpriteImages[0] = a_ttNormal;
    }

    public void SetSpriteActive(Sprite a_ttActive)
    {
        if (SpriteImages.Length < 2)
        {
            SpriteImages = new Sprite[2];
        }

        // Only stores the active sprite; nothing is shown until SetSprite(1) is called.
        SpriteImages[1] = a_ttActive;
    }

    public void SetSprite(Sprite a_ttNormal, Sprite a_ttActive)
    {
        if (SpriteImages.Length < 2)
        {
            SpriteImages = new Sprite[2];
        }

        // Stores both sprites without changing the displayed one.
        SpriteImages[0] = a_ttNormal;
        SpriteImages[1] = a_ttActive;
    }

    public IEnumerator SetSpriteFromURL(string a_strURL)
    {
        // A coroutine to be run with StartCoroutine; a null or empty URL does nothing. On a
        // download error no sprite changes. Otherwise the whole texture becomes a centre-pivoted
        // sprite that is shown at once.
        if (a_strURL != null && a_strURL.Length > 0)
        {
            WWW www = new WWW(a_strURL);

            yield return www;

            if (string.IsNullOrEmpty(www.error))
                SetSprite(Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0.5f, 0.5f)));
            www.Dispose();
        }
    }

    public IEnumerator SetNormalSpriteFromURL(string a_strURLNormal)
    {
        if (a_strURLNormal != null && a_strURLNormal.Length > 0)
        {
            WWW www = new WWW(a_strURLNormal);

            yield return www;

            if (string.IsNullOrEmpty(www.error))
                SetSpriteNormal(Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0.5f, 0.5f)));
            www.Dispose();
        }
    }

    public IEnumerator SetActiveSpriteFromURL(string a_strURLActive)
    {
        if (a_strURLActive != null && a_strURLActive.Length > 0)
        {
            WWW www = new WWW(a_strURLActive);

            yield return www;

            if (string.IsNullOrEmpty(www.error))
                SetSpriteActive(Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0.5f, 0.5f)));
            www.Dispose();
        }
    }

    public IEnumerator SetSpriteFromURL(string a_strURLNormal, string a_strURLActive)
    {
        // Downloads run one after another: the active sprite starts only after the normal one is
        // done, and a failed first download does not stop the second.
        if (a_strURLNormal != null && a_strURLNormal.Length > 0)
        {
            WWW www = new WWW(a_strURLNormal);

            yield return www;

            if (string.IsNullOrEmpty(www.error))
                SetSpriteNormal(Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0.5f, 0.5f)));
            www.Dispose();
        }
        if (a_strURLActive != null && a_strURLActive.Length > 0)
        {
            WWW www = new WWW(a_strURLActive);

            yield return www;

            if (string.IsNullOrEmpty(www.error))
                SetSpriteActive(Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0.5f, 0.5f)));
            www.Dispose();
        }
    }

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
        this.bUseRealTime = a_bUseRealTime; 
    }

    void onTimeCheck() //m_fDeltaTime을 결정
    {
        // On the first call the start time is set to now, so the first delta comes out as about 0.
        if (m_fLastTime <= 0f)
        {
            m_fLastTime = Time.realtimeSinceStartup;
        }

        // When the game is paused, the delta is 0, but the start time is still refreshed below, so
        // resuming causes no jump.
        if (bUseRealTime == false && Time.timeScale <= 0)
        {
            m_fDeltaTime = 0f;
        }
        else
        {
            m_fDeltaTime = Time.realtimeSinceStartup - m_fLastTime;
            // A long stall is capped: 2 seconds with a 0.33 maximum gives a delta of 0.33.
            if (m_fDeltaTime > Time.maximumDeltaTime) //너무 큰 타침의 보정을 위한 조건문
            {
                m_fDeltaTime = Time.maximumDeltaTime;
            }
            else
            {
                if (m_fLastTime < 0)
                {
                    m_fLastTime = 0;
                }
            }
        }

        m_fLastTime = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Hook for subclasses; it runs after the delta is computed, so overrides can read m_fDeltaTime
    /// for this frame.
    /// </summary>
    virtual protected void onLateUpdate()
    {

    }

    void LateUpdate() //모든 콜백구조체의 Update가 호출이 된 다음 호출 됨
    {
        if (gameObject.activeSelf == false)
            return;
        if (image == null)
            image = GetComponent<Image>();
        // The timing must come before the hook so that onLateUpdate sees the current delta.
        onTimeCheck(); //델타 타임 체크

        onLateUpdate(); //레이트
    }
}
