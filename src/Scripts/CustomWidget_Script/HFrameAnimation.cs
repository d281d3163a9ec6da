/*
 * Plays a sprite sequence on this object's SpriteRenderer, or on a UI Image when there is no
 * SpriteRenderer, stepping one frame per period set by SetFramePerSecond. The Play and PlayReverse
 * overloads find the target, reset the loop counter and set a first-frame flag. Update then fires
 * the start callback and advances the index each time a period elapses. When the index runs past
 * the last sprite, it either wraps or, once the requested loop count is met, stops and fires the
 * completion callback. Reverse playback keeps a forward index and mirrors it when picking the
 * sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class HFrameAnimation : MonoBehaviour {

	public delegate void CallbackFunc();
	public delegate void CallbackFuncArgInt(int a_objArgument);
	
	public Sprite[] SpriteImages;
	/// <summary>
	/// Values below 1 mean loop forever, which is what the default of -1 does when used by
	/// AutoStart.
	/// </summary>
	public int LoopCount = -1;
	public float FramePerSecond = 1.0f;

	protected int m_nLoopCount = 1;
	protected float m_fFramePerSecond = 1.0f;
	protected float m_fFramePeriod = 1.0f;
	
	public bool AutoStart = false;

	protected bool m_bAnimating = false;
	protected SpriteRenderer m_sprRenderer = null;
	protected Image m_imgTarget = null;

	protected CallbackFunc m_cbOnAnimationStart;
	protected CallbackFunc m_cbOnAnimationComplete;
	protected CallbackFuncArgInt m_cbOnAnimationFrame;

	protected int nCurrentLoopCount = 0;
	protected bool m_bFirstFrame = true;
	protected bool m_bPlayReverse = false;
	protected int m_nCurFrameIndex = 0;
	protected float m_fAnimationDeltaTime = 0;

	void Awake () {
		// The frame period has to be set before Play, because Update compares elapsed time against
		// it.
		SetFramePerSecond(FramePerSecond);
		if(AutoStart)	Play(null, null, LoopCount);
	}
	
	// Update is called once per frame
	void Update () {

		if(m_bAnimating == false || (m_sprRenderer == null && m_imgTarget == null))	return;

		if(SpriteImages != null && SpriteImages.Length > 0)
		{
			// The first active frame only fires the start callback and resets state. No sprite is
			// assigned, so the target keeps its current image until the first period elapses.
			if(m_bFirstFrame)
			{
				if(m_cbOnAnimationStart != null)	m_cbOnAnimationStart();
				m_nCurFrameIndex = 0;
				m_fAnimationDeltaTime = 0;
				m_bFirstFrame = false;
			}
			else
			{
				m_fAnimationDeltaTime += Time.deltaTime;
				if(m_fAnimationDeltaTime >= m_fFramePeriod)
				{
					// Any time left over past the period is dropped, so a slow frame never
					// advances more than one sprite.
					m_fAnimationDeltaTime = 0.0f;
					m_nCurFrameIndex++;
					if(m_nCurFrameIndex >= SpriteImages.Length)
                    {
						nCurrentLoopCount++;

						// Example with 4 sprites and a loop count of 2: indices 1, 2 and 3 show,
						// then the wrap counts loop 1 and resets to 0. Indices 0 to 3 show again,
						// and the second wrap counts loop 2 and stops.
						if(m_nLoopCount < 1)
						{
							m_nCurFrameIndex = 0;
						}
						else
						{
							if(nCurrentLoopCount >= m_nLoopCount)
                            {
								// On completion only the stored index changes, and the sprite last
								// drawn stays on screen. Update returns before reaching the frame
								// callback.
								if (m_bPlayReverse)
								{
									m_nCurFrameIndex = 0;
								}
								else
                                {
									m_nCurFrameIndex = SpriteImages.Length - 1;
								}
									
								if(m_cbOnAnimationComplete != null)	m_cbOnAnimationComplete();
									
								m_bAnimating = false;
								
								return;
							}
							
							m_nCurFrameIndex = 0;
						}
						
					}
					
					if (m_bPlayReverse)
					{
						if (m_imgTarget != null)
						{
							// Reverse playback mirrors the index, so index 0 of 4 sprites draws
							// SpriteImages[3].
							m_imgTarget.sprite = SpriteImages[SpriteImages.Length - m_nCurFrameIndex - 1];
						}

						if (m_sprRenderer != null)
						{
							m_sprRenderer.sprite = SpriteImages[SpriteImages.Length - m_nCurFrameIndex - 1];
						}
					}
					else
					{
						if (m_imgTarget != null)
						{
							m_imgTarget.sprite = SpriteImages[m_nCurFrameIndex];
						}

						if (m_sprRenderer != null)
						{
							m_sprRenderer.sprite = SpriteImages[m_nCurFrameIndex];
						}
					}
					
					// During reverse playback the callback receives the forward step index, not
					// the mirrored array index.
					if(m_cbOnAnimationFrame != null) m_cbOnAnimationFrame(m_nCurFrameIndex);
				}
			}
		}
	}
	
	public void Play(int a_nLoopCount = 1)
	{
		// Once a SpriteRenderer is found it is cached, and an Image is only looked for when there
		// is none.
		if(m_sprRenderer == null) 
		{
			m_sprRenderer = GetComponent<SpriteRenderer>();
		
			if(m_sprRenderer == null)
			{
				m_imgTarget = GetComponent<Image>();
			}
		}

		// This overload keeps the start and completion callbacks that were set earlier.
		m_nLoopCount = a_nLoopCount;
		nCurrentLoopCount = 0;

		m_bAnimating = true;
		m_bFirstFrame = true;
		m_bPlayReverse = false;
		m_nCurFrameIndex = 0;
	}

	public void PlayReverse(int a_nLoopCount = 1)
	{
		if (m_sprRenderer == null)
		{
			m_sprRenderer = GetComponent<SpriteRenderer>();
			
			if(m_sprRenderer == null)
			{
				m_imgTarget = GetComponent<Image>();
			}
		}
		
		m_nLoopCount = a_nLoopCount;
		nCurrentLoopCount = 0;
		
		m_bAnimating = true;
		m_bFirstFrame = true;
		m_bPlayReverse = true;
		m_nCurFrameIndex = 0;
	}
	
	/// <summary>
	/// Replaces both callbacks, so passing null clears them.
	/// </summary>
	public void Play(CallbackFunc a_funcStart, CallbackFunc a_funcComplete, int a_nLoopCount = 1)
	{
		if (m_sprRenderer == null)
		{
			m_sprRenderer = GetComponent<SpriteRenderer>();
			
			if(m_sprRenderer == null)
			{
				m_imgTarget = GetComponent<Image>();
			}
		}

		m_nLoopCount = a_nLoopCount;
		nCurrentLoopCount = 0;
		
		m_fAnimationDeltaTime = 0.0f;

		m_bAnimating = true;
		m_bFirstFrame = true;

		m_bPlayReverse = false;
		m_nCurFrameIndex = 0;

		m_cbOnAnimationStart = a_funcStart;
		m_cbOnAnimationComplete = a_funcComplete;
	}

	public void PlayReverse(CallbackFunc a_funcStart, CallbackFunc a_funcComplete, int a_nLoopCount = 1)
	{
		if (m_sprRenderer == null)
		{
			m_sprRenderer = GetComponent<SpriteRenderer>();
			
			if(m_sprRenderer == null)
			{
				m_imgTarget = GetComponent<Image>();
			}
		}
		
		m_nLoopCount = a_nLoopCount;
		nCurrentLoopCount = 0;
		
		m_fAnimationDeltaTime = 0.0f;
		
		m_bAnimating = true;
		m_bFirstFrame = true;
		m_bPlayReverse = true;
		m_nCurFrameIndex = 0;

		m_cbOnAnimationStart = a_funcStart;
		m_cbOnAnimationComplete = a_funcComplete;
	}

	/// <summary>
	/// Stopping this way does not fire the completion callback.
	/// </summary>
	public void Stop()
	{
		m_fAnimationDeltaTime = 0.0f;
		m_bAnimating = false;
	}
	
	public void SetSprite(Sprite[] a_sprite)
	{
		SpriteImages = a_sprite;
	}

	public void SetFramePerSecond(float a_fFramePerSecond)
	{
		m_fFramePerSecond = a_fFramePerSecond;
		// For example, 10 frames per second gives a 0.1 s period.
		m_fFramePeriod = 1.0f/m_fFramePerSecond;
	}

	public void SetCallbackFrameChanged(CallbackFuncArgInt a_cb)
	{
		m_cbOnAnimationFrame = a_cb;
	}

	public void SetCallbackAnimationStart(CallbackFunc a_cb)
	{
		m_cbOnAnimationStart = a_cb;
	}

	public void SetCallbackAnimationComplete(CallbackFunc a_cb)
	{
		m_cbOnAnimationComplete = a_cb;
	}

    public int GetFrameIndex()
    {
        return m_nCurFrameIndex;
    }

    /// <summary>
    /// Shows the given sprite at once using the forward mapping and restarts the period timer. The
    /// loop counter and playing state are left as they are.
    /// </summary>
    public void SetFrameIndex(int a_nFrameIndex)
    {
        m_nCurFrameIndex = a_nFrameIndex;

        if (m_sprRenderer == null)
        {
            m_sprRenderer = GetComponent<SpriteRenderer>();

            if (m_sprRenderer == null)
            {
                m_imgTarget = GetComponent<Image>();
            }
        }

        if (m_imgTarget != null)
        {
            m_imgTarget.sprite = SpriteImages[m_nCurFrameIndex];
        }

        if (m_sprRenderer != null)
        {
            m_sprRenderer.sprite = SpriteImages[m_nCurFrameIndex];
        }

        m_fAnimationDeltaTime = 0;
    }
}
