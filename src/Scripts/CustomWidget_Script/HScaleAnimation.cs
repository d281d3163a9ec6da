/*
 * Animates this object's local x and y scale through a queue of timed segments, leaving z
 * untouched. ScaleAnimation clears the queue, applies the start scale at once and enqueues a
 * segment, while AddScaleAnimation appends more. When idle, each Update takes the next segment and
 * sets the scale to its Start value. It then waits out the time offset and moves both axes at
 * constant per-second rates until both spans are covered, snapping to To and firing the callback.
 * The float overloads build uniform Vector2 values and forward them to the Vector2 versions.
 */
using UnityEngine;
using System.Collections.Generic;

public class HScaleAnimation : MonoBehaviour {

	public delegate void CallbackFunc();

	/// <summary>
	/// One queued segment. Start is applied when the segment is dequeued, while From is the origin
	/// for stepping and for the completion check.
	/// </summary>
	public class ScaleAnimationItem
	{
		public float fScaleAnimationTimeOffset = 0.0f;
        public Vector2 vtScaleAnimationAmountPerSecound;
        public Vector2 vtScaleAnimationStart;
		public Vector2 vtScaleAnimationLast;
        public Vector2 vtScaleAnimationFrom;
        public Vector2 vtScaleAnimationTo;
        public CallbackFunc cbOnScaleAnimationComplete = null;
	}
	
	public float Offset = 0.0f;
	public bool AutoStart = false;

	protected bool m_bAnimating = false;
	protected ScaleAnimationItem m_curAnimationItem = null;
	protected List<ScaleAnimationItem> m_ltAnimationItems = new List<ScaleAnimationItem>();

	public float FromScale = 1.0f;
	public float ToScale = 1.0f;
	public float Duration = 1.0f;
	
	void Awake () {
		m_bAnimating = false;
		// AutoStart passes FromScale as both start and from, so the object begins at FromScale on
		// both axes.
		if(AutoStart) ScaleAnimation(FromScale, FromScale, ToScale, Duration, Offset);
	}
	
	// Update is called once per frame
	void Update () {

		if(m_curAnimationItem != null || m_ltAnimationItems.Count > 0)
		{
			if(m_curAnimationItem == null)
			{
				if(m_ltAnimationItems.Count > 0)
				{
					m_curAnimationItem = m_ltAnimationItems[0];
					m_ltAnimationItems.RemoveAt(0);
					
					// Unlike the alpha fade, a dequeued segment jumps to its Start value, not its
					// From value. The first step is still computed from From, because Last starts
					// there.
					gameObject.transform.localScale = new Vector3(m_curAnimationItem.vtScaleAnimationStart.x, m_curAnimationItem.vtScaleAnimationStart.y, gameObject.transform.localScale.z);
					
					m_bAnimating = true;
				}		
				else
				{
					m_bAnimating = false;
				}
			}

			if(m_curAnimationItem != null)
			{
				// A segment whose rates are both zero, meaning From equals To on both axes,
				// completes at once here without applying To or waiting for its time offset.
				if(m_curAnimationItem.vtScaleAnimationAmountPerSecound.x != 0.0f || m_curAnimationItem.vtScaleAnimationAmountPerSecound.y != 0.0f)
				{
					// The offset counts down first, and the frame that uses it up does not move
					// the scale.
					if(m_curAnimationItem.fScaleAnimationTimeOffset > 0.0f)
					{
						m_curAnimationItem.fScaleAnimationTimeOffset -= Time.deltaTime;
					}
					else
					{
						float fAmountAddValueDeltaX = m_curAnimationItem.vtScaleAnimationAmountPerSecound.x * Time.deltaTime;
						float fAmountAddValueDeltaY = m_curAnimationItem.vtScaleAnimationAmountPerSecound.y * Time.deltaTime;
						float fCurrentValueX = m_curAnimationItem.vtScaleAnimationLast.x + fAmountAddValueDeltaX;
						float fCurrentValueY = m_curAnimationItem.vtScaleAnimationLast.y + fAmountAddValueDeltaY;
						
						// Both axes must have covered their spans. An axis with a zero rate stays
						// at distance 0 from a 0 span, so it never blocks completion. Example:
						// From (1,1) to (2,1.5) over 0.5 s gives rates (2,1), so at 0.1 s per
						// frame x rises by 0.2 and y by 0.1, and both reach their targets after
						// about 5 frames.
						if(Mathf.Abs((fCurrentValueX-m_curAnimationItem.vtScaleAnimationFrom.x)) >= Mathf.Abs((m_curAnimationItem.vtScaleAnimationTo.x-m_curAnimationItem.vtScaleAnimationFrom.x))
						   && Mathf.Abs((fCurrentValueY-m_curAnimationItem.vtScaleAnimationFrom.y)) >= Mathf.Abs((m_curAnimationItem.vtScaleAnimationTo.y-m_curAnimationItem.vtScaleAnimationFrom.y)))
						{
							gameObject.transform.localScale = new Vector3(m_curAnimationItem.vtScaleAnimationTo.x, m_curAnimationItem.vtScaleAnimationTo.y, gameObject.transform.localScale.z);

							m_curAnimationItem.vtScaleAnimationAmountPerSecound = new Vector2(0.0f,0.0f);
							m_curAnimationItem.vtScaleAnimationLast = new Vector2(1.0f,1.0f);
							m_curAnimationItem.vtScaleAnimationTo = new Vector2(1.0f,1.0f);
							m_curAnimationItem.fScaleAnimationTimeOffset = 0.0f;

							if(m_curAnimationItem.cbOnScaleAnimationComplete != null)
							{
								// The callback is cleared before it runs so it fires only once. A
								// segment it starts or queues is picked up on the next Update.
								CallbackFunc cb = m_curAnimationItem.cbOnScaleAnimationComplete;
								m_curAnimationItem.cbOnScaleAnimationComplete = null;
								cb();
							}
							
							m_curAnimationItem = null;
							m_bAnimating = false;
						}
						else
						{
							gameObject.transform.localScale = new Vector3(fCurrentValueX, fCurrentValueY, gameObject.transform.localScale.z);
							m_curAnimationItem.vtScaleAnimationLast.x = fCurrentValueX;
							m_curAnimationItem.vtScaleAnimationLast.y = fCurrentValueY;
						}
					}
				}
				else
				{
					if(m_curAnimationItem.cbOnScaleAnimationComplete != null)
					{
						CallbackFunc cb = m_curAnimationItem.cbOnScaleAnimationComplete;
						m_curAnimationItem.cbOnScaleAnimationComplete = null;
						cb();
					}
					
					m_curAnimationItem = null;
					m_bAnimating = false;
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


	public void ScaleAnimation(float a_fStartScale, float a_fFromScale, float a_fToScale, float a_fDuration, float a_fTimeOffset = 0.0f, CallbackFunc a_cbAnimationComplete = null)
	{
		// Uniform overload: each scalar becomes an equal x and y value.
		ScaleAnimation(new Vector2(a_fStartScale, a_fStartScale), new Vector2(a_fFromScale, a_fFromScale), new Vector2(a_fToScale, a_fToScale), a_fDuration, a_fTimeOffset, a_cbAnimationComplete);
	}

	public void ScaleAnimation(Vector2 a_vtScalePivot, float a_fStartScale, float a_fFromScale, float a_fToScale, float a_fDuration, float a_fTimeOffset = 0.0f, CallbackFunc a_cbAnimationComplete = null)
	{	
		ScaleAnimation(new Vector2(a_fStartScale, a_fStartScale), new Vector2(a_fFromScale, a_fFromScale), new Vector2(a_fToScale, a_fToScale), a_fDuration, a_fTimeOffset, a_cbAnimationComplete);
	}

	public void ScaleAnimation(Vector2 a_vtStartScale, Vector2 a_vtFromScale, Vector2 a_vtToScale, float a_fDuration, float a_fTimeOffset = 0.0f, CallbackFunc a_cbAnimationComplete = null)
	{
		// Clearing drops pending segments without running their callbacks.
		ClearAnimation();
		
		// The start scale is applied immediately, and again when Update dequeues the segment.
		gameObject.transform.localScale = new Vector3(a_vtStartScale.x, a_vtStartScale.y, gameObject.transform.localScale.z);

		AddScaleAnimation(a_vtStartScale, a_vtFromScale, a_vtToScale, a_fDuration, a_fTimeOffset, a_cbAnimationComplete);
	}

	public void AddScaleAnimation(float a_fStartScale, float a_fFromScale, float a_fToScale, float a_fDuration, float a_fTimeOffset = 0.0f, CallbackFunc a_cbAnimationComplete = null)
	{
		AddScaleAnimation(new Vector2(a_fStartScale, a_fStartScale), new Vector2(a_fFromScale, a_fFromScale), new Vector2(a_fToScale, a_fToScale), a_fDuration, a_fTimeOffset, a_cbAnimationComplete);
	}

	public void AddScaleAnimation(Vector2 a_vtScalePivot, float a_fStartScale, float a_fFromScale, float a_fToScale, float a_fDuration, float a_fTimeOffset = 0.0f, CallbackFunc a_cbAnimationComplete = null)
	{	
		AddScaleAnimation(new Vector2(a_fStartScale, a_fStartScale), new Vector2(a_fFromScale, a_fFromScale), new Vector2(a_fToScale, a_fToScale), a_fDuration, a_fTimeOffset, a_cbAnimationComplete);
	}
	
	public void AddScaleAnimation(Vector2 a_vtStartScale, Vector2 a_vtFromScale, Vector2 a_vtToScale, float a_fDuration, float a_fTimeOffset = 0.0f, CallbackFunc a_cbAnimationComplete = null)
	{
		// A negative duration is ignored silently, and nothing is queued.
		if(a_fDuration < 0.0f)		return;
        
        ScaleAnimationItem sAnimationItem = new ScaleAnimationItem();
		sAnimationItem.fScaleAnimationTimeOffset = a_fTimeOffset;
        sAnimationItem.vtScaleAnimationStart = new Vector2(a_vtStartScale.x, a_vtStartScale.y);
        sAnimationItem.vtScaleAnimationLast = new Vector2(a_vtFromScale.x,a_vtFromScale.y);
        sAnimationItem.vtScaleAnimationFrom = new Vector2(a_vtFromScale.x,a_vtFromScale.y);
        sAnimationItem.vtScaleAnimationTo = new Vector2(a_vtToScale.x,a_vtToScale.y);
        // Each axis gets its own signed rate, for example x going from 2 to 1 over 0.5 s gives -2
        // per second. Equal endpoints on an axis give 0.
        sAnimationItem.vtScaleAnimationAmountPerSecound = new Vector2(a_vtToScale.x == a_vtFromScale.x ? 0.0f : (a_vtToScale.x-a_vtFromScale.x)/a_fDuration, a_vtToScale.y == a_vtFromScale.y ? 0.0f : (a_vtToScale.y-a_vtFromScale.y)/a_fDuration);
		sAnimationItem.cbOnScaleAnimationComplete = a_cbAnimationComplete;
		m_ltAnimationItems.Add(sAnimationItem);
	}


	
	/// <summary>
	/// Stops without restoring the scale or firing any callbacks.
	/// </summary>
	public void ClearAnimation()
	{
		m_curAnimationItem = null;
		m_ltAnimationItems.Clear();
		m_bAnimating = false;
	}
}
