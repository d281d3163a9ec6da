/*
 * Fades the alpha of UI Image and Text components on this GameObject, and on its children when
 * IncludeChildren is set, through a queue of steps run in Update. Each step first counts down its
 * time offset. It then moves alpha linearly by rate times deltaTime each frame until the full
 * from-to distance is covered. At that point it snaps to the target and fires the step's callback.
 * AlphaAnimation clears the queue and sets a starting alpha at once, while AddAlphaAnimation only
 * appends a step. Each step's colour keeps the RGB values and replaces only alpha.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class HUAlphaAnimation : MonoBehaviour
{
	public delegate void CallbackFunc();

	protected bool m_bAnimating;

	public class AlphaAnimationItem
	{
		public float fAlphaAnimationTimeOffset;
		/// <summary>
		/// Signed alpha change per second, which is (to - from) / duration. It is 0 when from
		/// equals to.
		/// </summary>
		public float fAlphaAnimationAmountPerSecound;

		/// <summary>
		/// Alpha applied on the previous frame. Each frame's value is built from this, not read
		/// back from the components.
		/// </summary>
		public float fAlphaAnimationLast;
		public float fAlphaAnimationFrom;
		public float fAlphaAnimationTo;
		public CallbackFunc cbOnAlphaAnimationComplete;
	}

	protected List<AlphaAnimationItem> m_ltAnimationItems = new List<AlphaAnimationItem>();
	protected AlphaAnimationItem m_curAnimationItem;

	public float Offset;
	public bool AutoStart;
	public float FromAlpha = 1.0f;
	public float ToAlpha = 1.0f;
	public float Duration = 1.0f;
	public bool IncludeChildren = true;

	Image[] m_imgs;
	Text[] m_sprTexts;

	void Awake()
	{
		m_bAnimating = false;

		if(AutoStart == true)
		{
			// FromAlpha serves as both the start alpha and the from alpha here.
			AlphaAnimation(FromAlpha, FromAlpha, ToAlpha, Duration, Offset);
		}
	}

	void Update()
	{
		if(m_curAnimationItem != null || m_ltAnimationItems.Count > 0)
		{
			if(m_curAnimationItem == null)
			{
				if(m_ltAnimationItems.Count > 0)
				{
					// A newly dequeued step first sets every target to its from alpha. This
					// matters when the step before it ended elsewhere.
					m_curAnimationItem = m_ltAnimationItems[0];
					m_ltAnimationItems.RemoveAt(0);

					for(int i = 0; i < m_imgs.Length; i++)
					{
						Color fromColor = new Color(m_imgs[i].color.r, m_imgs[i].color.g, m_imgs[i].color.b, m_curAnimationItem.fAlphaAnimationFrom);
						m_imgs[i].color = fromColor;
					}
					for(int i = 0; i < m_sprTexts.Length; i++)
					{
						Color fromColor = new Color(m_sprTexts[i].color.r, m_sprTexts[i].color.g, m_sprTexts[i].color.b, m_curAnimationItem.fAlphaAnimationFrom);
						m_sprTexts[i].color = fromColor;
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
				// The frame in which the offset reaches 0 or below does no fading, and any
				// overshoot is not carried into the fade.
				if(m_curAnimationItem.fAlphaAnimationTimeOffset > 0)
				{
					m_curAnimationItem.fAlphaAnimationTimeOffset -= Time.deltaTime;
				}
				else
				{
					float fAmountForIncrease = m_curAnimationItem.fAlphaAnimationAmountPerSecound * Time.deltaTime;
					float fAlphaTo = m_curAnimationItem.fAlphaAnimationLast + fAmountForIncrease;

					// Compares the distance travelled with the full span, so the test works in
					// both directions. Example: from 1 to 0 over 0.5s gives a rate of -2. With
					// frames of 0.1s, alpha goes 0.8, 0.6, 0.4, 0.2, and on the next frame the
					// distance reaches 1, so it snaps to 0. If from equals to, both sides are 0
					// and the step completes on its first frame after the offset.
					if(Mathf.Abs(fAlphaTo - m_curAnimationItem.fAlphaAnimationFrom) >= Mathf.Abs(m_curAnimationItem.fAlphaAnimationTo - m_curAnimationItem.fAlphaAnimationFrom))
					{
						for(int j = 0 ; j < m_imgs.Length ; j++)
						{
							if(m_imgs[j] != null)
							{
								Color animatedColor = new Color(m_imgs[j].color.r, m_imgs[j].color.g, m_imgs[j].color.b, m_curAnimationItem.fAlphaAnimationTo);
								m_imgs[j].color = animatedColor;
							}
						}
						for(int j = 0 ; j < m_sprTexts.Length ; j++)
						{
							Color animatedColor = new Color(m_sprTexts[j].color.r, m_sprTexts[j].color.g, m_sprTexts[j].color.b, m_curAnimationItem.fAlphaAnimationTo);
							m_sprTexts[j].color = animatedColor;
						}

						m_curAnimationItem.fAlphaAnimationTimeOffset = 0;
						m_curAnimationItem.fAlphaAnimationAmountPerSecound = 0;
						m_curAnimationItem.fAlphaAnimationLast = 0;
						m_curAnimationItem.fAlphaAnimationTo = 0;

						if(m_curAnimationItem.cbOnAlphaAnimationComplete != null)
						{
							// The callback is cleared before it is invoked. If the callback calls
							// AlphaAnimation, the new queue survives, because afterwards only the
							// current slot is set to null.
							CallbackFunc cb = m_curAnimationItem.cbOnAlphaAnimationComplete;
							m_curAnimationItem.cbOnAlphaAnimationComplete = null;
							cb();
						}
						m_curAnimationItem = null;
						m_bAnimating = false;
					}
					else
					{
						for(int j = 0 ; j < m_imgs.Length ; j++)
						{
							if(m_imgs[j] != null)
							{
								Color animatedColor = new Color(m_imgs[j].color.r, m_imgs[j].color.g, m_imgs[j].color.b, fAlphaTo);
								m_imgs[j].color = animatedColor;
							}
						}
						for(int j = 0 ; j < m_sprTexts.Length ; j++)
						{
							Color animatedColor = new Color(m_sprTexts[j].color.r, m_sprTexts[j].color.g, m_sprTexts[j].color.b, fAlphaTo);
							m_sprTexts[j].color = animatedColor;
						}

						m_curAnimationItem.fAlphaAnimationLast = fAlphaTo;
					}
				}
			}
		}
		else
		{
			m_bAnimating = false;
		}
	}

	public bool IsAnimating() { return m_bAnimating; }

	/// <summary>
	/// The start alpha is written to the targets here without clamping. The clamp in
	/// AddAlphaAnimation applies only to the queued step.
	/// </summary>
	public bool AlphaAnimation(float a_fStartAlpha, float a_fFromAlpha, float a_fToAlpha, float a_fDuration, float a_fTimeOffset = 0, CallbackFunc a_cbAnimationComplete = null)
	{
		ClearAnimation();

		m_imgs = IncludeChildren == true ? gameObject.GetComponentsInChildren<Image>() : gameObject.GetComponents<Image>();
		m_sprTexts = IncludeChildren == true ? gameObject.GetComponentsInChildren<Text>() : gameObject.GetComponents<Text>();

		if(m_imgs == null && m_sprTexts == null)
			return false;

		for(int i = 0; i < m_imgs.Length; i++)
		{
			Color startColor = new Color(m_imgs[i].color.r, m_imgs[i].color.g, m_imgs[i].color.b, a_fStartAlpha);
			m_imgs[i].color = startColor;
		}
		for(int i = 0; i < m_sprTexts.Length; i++)
		{
			Color startColor = new Color(m_sprTexts[i].color.r, m_sprTexts[i].color.g, m_sprTexts[i].color.b, a_fStartAlpha);
			m_sprTexts[i].color = startColor;
		}

		return AddAlphaAnimation(a_fStartAlpha, a_fFromAlpha, a_fToAlpha, a_fDuration, a_fTimeOffset, a_cbAnimationComplete);
	}

	/// <summary>
	/// A negative duration is rejected. A duration of 0 with different alphas makes the rate
	/// infinite, so the step jumps to its target on the first frame it runs. The target list is
	/// rebuilt on each call, so it holds the components present at the latest call.
	/// </summary>
	public bool AddAlphaAnimation(float a_fStartAlpha, float a_fFromAlpha, float a_fToAlpha, float a_fDuration, float a_fTimeOffset = 0, CallbackFunc a_cbAnimationComplete = null)
	{
		if(a_fDuration < 0)
			return false;

		m_imgs = IncludeChildren == true ? gameObject.GetComponentsInChildren<Image>() : gameObject.GetComponents<Image>();
		m_sprTexts = IncludeChildren == true ? gameObject.GetComponentsInChildren<Text>() : gameObject.GetComponents<Text>();

		if(m_imgs == null && m_sprTexts == null)
			return false;

		// Each alpha is clamped into [0, 1], for example 1.5 becomes 1 and -0.2 becomes 0.
		a_fStartAlpha = a_fStartAlpha < 0f ? 0f : a_fStartAlpha > 1f ? 1f : a_fStartAlpha;
		a_fFromAlpha  = a_fFromAlpha  < 0f ? 0f : a_fFromAlpha  > 1f ? 1f : a_fFromAlpha;
		a_fToAlpha    = a_fToAlpha    < 0f ? 0f : a_fToAlpha    > 1f ? 1f : a_fToAlpha;

		AlphaAnimationItem animationItem = new AlphaAnimationItem();
		animationItem.fAlphaAnimationLast = a_fFromAlpha;
		animationItem.fAlphaAnimationFrom = a_fFromAlpha;
		animationItem.fAlphaAnimationTo = a_fToAlpha;
		animationItem.fAlphaAnimationTimeOffset = a_fTimeOffset;
		animationItem.fAlphaAnimationAmountPerSecound = a_fToAlpha == a_fFromAlpha ? 0 : (a_fToAlpha - a_fFromAlpha) / a_fDuration;
		animationItem.cbOnAlphaAnimationComplete = a_cbAnimationComplete;

		m_ltAnimationItems.Add(animationItem);
		
		return true;
	}

	/// <summary>
	/// Drops the current and queued steps without restoring alpha and without invoking their
	/// callbacks.
	/// </summary>
	public void ClearAnimation()
	{
		m_curAnimationItem = null;
		m_ltAnimationItems.Clear();
		m_bAnimating = false;
	}
}
