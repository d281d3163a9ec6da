/*
 * Fades the alpha of every SpriteRenderer on this object, and on its children when IncludeChildren
 * is set, through a queue of timed segments. AlphaAnimation clears the queue, applies a start
 * alpha at once and enqueues one segment, while AddAlphaAnimation appends more segments that run
 * after the current one. When idle, each Update takes the head of the queue and snaps the
 * renderers to its From value. It then waits out the segment's time offset and steps alpha at a
 * constant rate until the span is covered, snapping to To and firing the segment's callback. Only
 * the alpha channel is written; red, green and blue are copied from each renderer's current
 * colour.
 */
using UnityEngine;
using System.Collections.Generic;

public class HAlphaAnimation : MonoBehaviour {

	public delegate void CallbackFunc();
		
	/// <summary>
	/// One queued fade segment. Last holds the alpha reached so far, and AmountPerSecound is
	/// signed, so it is negative for fade-outs.
	/// </summary>
	public class AlphaAnimationItem
	{
		public float fAlphaAnimationTimeOffset = 0.0f;
		public float fAlphaAnimationAmountPerSecound = 0.0f;
		public float fAlphaAnimationLast = 0.0f;
		public float fAlphaAnimationFrom = 0.0f;
		public float fAlphaAnimationTo = 0.0f;
		public CallbackFunc cbOnAlphaAnimationComplete = null;
	}

	public float Offset = 0.0f;
	public bool AutoStart = false;

	protected bool m_bAnimating = false;
	protected AlphaAnimationItem m_curAnimationItem = null;
	protected List<AlphaAnimationItem> m_ltAnimationItems = new List<AlphaAnimationItem>();

	public float FromAlpha = 1.0f;
	public float ToAlpha = 1.0f;
	public float Duration = 1.0f;
	public bool IncludeChildren = true;

	private SpriteRenderer[] m_sprRenderers;

	void Awake () {
		m_bAnimating = false;
		// AutoStart passes FromAlpha as both the start and the from value, so the object begins at
		// FromAlpha.
		if(AutoStart) AlphaAnimation(FromAlpha, FromAlpha, ToAlpha, Duration, Offset);
	}

	void Update () {

		if(m_curAnimationItem != null || m_ltAnimationItems.Count > 0)
		{
			if(m_curAnimationItem == null)
			{
				if(m_ltAnimationItems.Count > 0)
				{
					// Segments are taken in first-in, first-out order, and each new one first
					// forces every renderer to its From alpha, whatever the previous segment left
					// behind.
					m_curAnimationItem = m_ltAnimationItems[0];
					m_ltAnimationItems.RemoveAt(0);

					for(int i=0;i<m_sprRenderers.Length;i++)
					{
						Color cNewColor = new Color(m_sprRenderers[i].color.r, m_sprRenderers[i].color.g, m_sprRenderers[i].color.b, m_curAnimationItem.fAlphaAnimationFrom);
						m_sprRenderers[i].color = cNewColor;
					}
										
					m_bAnimating = true;
				}		
				else
				{
					m_bAnimating = false;
				}
			}

			if(m_curAnimationItem != null)
			{
				// The offset is spent before any stepping, and the frame that brings it to zero or
				// below does not move alpha.
				if(m_curAnimationItem.fAlphaAnimationTimeOffset > 0.0f)
				{
					m_curAnimationItem.fAlphaAnimationTimeOffset -= Time.deltaTime;
				}
				else
				{
					float fAmountAddValueDelta = m_curAnimationItem.fAlphaAnimationAmountPerSecound * Time.deltaTime;
					float fCurrentAlpha = m_curAnimationItem.fAlphaAnimationLast + fAmountAddValueDelta;

					// The segment is done once the distance travelled from From reaches the full
					// span. Example: 0 to 1 over 2 s gives 0.5 per second, so at 0.1 s per frame
					// alpha grows by 0.05 per frame and finishes after about 20 frames. When From
					// equals To the span is 0, so the segment ends on its first active frame.
					if(Mathf.Abs((fCurrentAlpha-m_curAnimationItem.fAlphaAnimationFrom)) >= Mathf.Abs((m_curAnimationItem.fAlphaAnimationTo-m_curAnimationItem.fAlphaAnimationFrom)))
					{
						for(int i=0;i<m_sprRenderers.Length;i++)
						{
							Color cNewColor = new Color(m_sprRenderers[i].color.r, m_sprRenderers[i].color.g, m_sprRenderers[i].color.b, m_curAnimationItem.fAlphaAnimationTo);
							m_sprRenderers[i].color = cNewColor;
						}

						m_curAnimationItem.fAlphaAnimationTimeOffset = 0.0f;
						m_curAnimationItem.fAlphaAnimationAmountPerSecound = 0.0f;
						m_curAnimationItem.fAlphaAnimationLast = 0.0f;
						m_curAnimationItem.fAlphaAnimationTo = 0.0f;

						if(m_curAnimationItem.cbOnAlphaAnimationComplete != null)
						{
							// The callback is cleared before it runs so it fires only once. If it
							// starts or queues another fade, that item is dequeued on the next
							// Update, because the current item is nulled afterwards.
							CallbackFunc cb = m_curAnimationItem.cbOnAlphaAnimationComplete;
							m_curAnimationItem.cbOnAlphaAnimationComplete = null;
							cb();
						}

						m_curAnimationItem = null;
						m_bAnimating = false;
					}
					else
					{
						for(int i=0;i<m_sprRenderers.Length;i++)
						{
							Color cNewColor = new Color(m_sprRenderers[i].color.r, m_sprRenderers[i].color.g, m_sprRenderers[i].color.b, fCurrentAlpha);
							m_sprRenderers[i].color = cNewColor;
						}

						m_curAnimationItem.fAlphaAnimationLast = fCurrentAlpha;
					}
				}
			}
		}
		else
		{
			m_bAnimating = false;
		}
	}

	public bool IsAnimating()
	{
		return m_bAnimating;
	}

	public bool AlphaAnimation(float a_fStartAlpha, float a_fFromAlpha, float a_fToAlpha, float a_fDuration, float a_fTimeOffset = 0.0f, CallbackFunc a_cbAnimationComplete = null)
	{
		ClearAnimation();
	
		// Renderers are collected again on each call, so sprites added since the last fade are
		// included.
		m_sprRenderers = IncludeChildren? gameObject.GetComponentsInChildren<SpriteRenderer>() : gameObject.GetComponents<SpriteRenderer>();
		if(m_sprRenderers == null)	return false;

		for(int i=0;i< m_sprRenderers.Length;i++)
		{
			Color cNewColor = new Color(m_sprRenderers[i].color.r, m_sprRenderers[i].color.g, m_sprRenderers[i].color.b, a_fStartAlpha);
			m_sprRenderers[i].color = cNewColor;
		}

		return AddAlphaAnimation(a_fStartAlpha, a_fFromAlpha, a_fToAlpha, a_fDuration, a_fTimeOffset, a_cbAnimationComplete);
	}

	public bool AddAlphaAnimation(float a_fStartAlpha, float a_fFromAlpha, float a_fToAlpha, float a_fDuration, float a_fTimeOffset = 0.0f, CallbackFunc a_cbAnimationComplete = null)
	{
		// A negative duration is rejected with false, and nothing is queued.
		if(a_fDuration < 0.0f)		return false;

		m_sprRenderers = IncludeChildren? gameObject.GetComponentsInChildren<SpriteRenderer>() : gameObject.GetComponents<SpriteRenderer>();

		// All alphas are clamped to the range 0 to 1, so 1.3 becomes 1 and -0.2 becomes 0.
		a_fStartAlpha = a_fStartAlpha < 0.0f ? 0.0f : a_fStartAlpha > 1.0f ? 1.0f : a_fStartAlpha;
		a_fFromAlpha = a_fFromAlpha < 0.0f ? 0.0f : a_fFromAlpha > 1.0f ? 1.0f : a_fFromAlpha;
		a_fToAlpha = a_fToAlpha < 0.0f ? 0.0f : a_fToAlpha > 1.0f ? 1.0f : a_fToAlpha;

        AlphaAnimationItem sAnimationItem = new AlphaAnimationItem();
		sAnimationItem.fAlphaAnimationLast = a_fFromAlpha;
		sAnimationItem.fAlphaAnimationFrom = a_fFromAlpha;
		sAnimationItem.fAlphaAnimationTo = a_fToAlpha;
		sAnimationItem.fAlphaAnimationTimeOffset = a_fTimeOffset;
		// The signed rate per second, for example 1 to 0.25 over 0.5 s gives -1.5. Equal endpoints
		// give 0.
		sAnimationItem.fAlphaAnimationAmountPerSecound = a_fToAlpha == a_fFromAlpha ? 0.0f : (a_fToAlpha-a_fFromAlpha)/a_fDuration;
		sAnimationItem.cbOnAlphaAnimationComplete = a_cbAnimationComplete;
		m_ltAnimationItems.Add(sAnimationItem);
		
		return true;
	}


	/// <summary>
	/// Drops the active and queued segments without firing their callbacks, and leaves the renderer
	/// alpha where it is.
	/// </summary>
	public void ClearAnimation()
	{
		m_curAnimationItem = null;
		m_ltAnimationItems.Clear();
		m_bAnimating = false;
	}
}
