/*
 * Moves this object's x and y position through a queue of timed steps, one at a time, leaving z
 * untouched. AddGotoAnimation and AddTranslateAnimation only enqueue items. Update takes the head
 * item when none is running. It turns that item's numbers into a remaining delta, an absolute end
 * point and a per-second rate, measured from the position at that moment, then advances the item
 * each frame. An item goes through a start wait, the move, then an optional end wait, and its
 * callback runs before the next queued item starts.
 */
using UnityEngine;
using System.Collections.Generic;


public class HTranslateAnimation : MonoBehaviour
{
	public delegate void CallbackFunc ();

	/// <summary>
	/// One queued step. CalculatePos and Update rewrite its fields as it runs, so an item is used
	/// once.
	/// </summary>
	public class TranslateAnimationItem
	{
		public int nTranslateAnimationType = 0;//0---translateto   1--translate
		public float fDuration;
		public bool bStarted = false;

		/// <summary>
		/// Absolute end position, set when the item starts; the move snaps here on its last frame.
		/// </summary>
		public float fTranslateTargetX;
		public float fTranslateTargetY;
		/// <summary>
		/// For a goto item this holds the target coordinate until CalculatePos; while moving it is
		/// the distance still to cover, and zero once done.
		/// </summary>
		public float fTranslateDeltaX; // x coordinate for the translation vector
		public float fTranslateDeltaY; // y coordinate for the translation vector
		public float fTranslateStartOffset;  // offset on start of animation
		public float fTranslateAfterDelay;  // delay on animation end
		public float fTranlateDeltaPerSecondX; // the translation per second on the x-axis
		public float fTranlateDeltaPerSecondY; // the translation per second on the y-axis
		/// <summary>
		/// Counts down the end wait; a positive value means the move is done and only the wait
		/// remains.
		/// </summary>
		public float fTranslateRemainAfterDelay;
		public bool bLocalPos = true;

		public CallbackFunc cbOnTranslateAnimationComplete;


		public TranslateAnimationItem()
		{
			
		}
		
		/// <summary>
		/// With the current position passed in (goto), the delta becomes target minus position;
		/// with the defaults (translate), it is left as given. For example, target x 10 from x 4
		/// gives delta 6, and with duration 2 the rate is 3 per second. The target set here is
		/// still relative; Update adds the position to it.
		/// </summary>
		public void CalculatePos(float a_fCurPosX = 0, float a_fCurPosY = 0)
		{
			fTranslateDeltaX -= a_fCurPosX;
			fTranslateDeltaY -= a_fCurPosY;

			fTranslateTargetX = fTranslateDeltaX;
			fTranslateTargetY = fTranslateDeltaY;
			fTranlateDeltaPerSecondX = (fTranslateDeltaX / fDuration); // the translation per second for the x coordinate
			fTranlateDeltaPerSecondY = (fTranslateDeltaY / fDuration); // the translation per second for the y coordinate
		}
	}

	protected List<TranslateAnimationItem> m_ltAnimationItems = new List<TranslateAnimationItem>();
	protected bool m_bAnimating = false;
	protected TranslateAnimationItem m_curAnimationItem = null;
	public float Duration = 1;
	public float TargetPosX = 0;
	public float TargetPosY = 0;
	public float Offset = 0;
	public bool IsLocalPos = false;
	public bool AutoStart = false;

	/// <summary>
	/// With AutoStart, queues one goto from the inspector fields; it begins on the first Update.
	/// </summary>
	void Awake()
	{
		m_bAnimating = false;
		if (AutoStart) {
			AddGotoAnimation (TargetPosX, TargetPosY, Duration, IsLocalPos, Offset, 0, null);
		}
	}
	void Update()
	{
		// Runs while an item is active or queued; once both are empty the else branch clears
		// m_bAnimating, which can lag a frame behind completion.
		if (m_curAnimationItem != null || m_ltAnimationItems.Count > 0) {
			if (m_curAnimationItem == null && m_ltAnimationItems.Count > 0) { // start next new item
				m_curAnimationItem = m_ltAnimationItems [0]; // the first item animates
				m_ltAnimationItems.RemoveAt (0);

				// The delta is measured from the position when the item starts, not when it was
				// added, so chained gotos and translates follow on from each other.
				if (m_curAnimationItem.nTranslateAnimationType == 0)
				{
					if (m_curAnimationItem.bLocalPos)
					{
						m_curAnimationItem.CalculatePos(this.transform.localPosition.x, this.transform.localPosition.y);
					}
					else
					{
						m_curAnimationItem.CalculatePos(this.transform.position.x, this.transform.position.y);
					}
				}
				else
				{
					m_curAnimationItem.CalculatePos();
				}

				// Makes the end point absolute: a translate of 5 from x 2 gives a target of 7.
				if (m_curAnimationItem.bLocalPos)
				{
					m_curAnimationItem.fTranslateTargetX += this.transform.localPosition.x;
					m_curAnimationItem.fTranslateTargetY += this.transform.localPosition.y;
				}
				else
				{
					m_curAnimationItem.fTranslateTargetX += this.transform.position.x;
					m_curAnimationItem.fTranslateTargetY += this.transform.position.y;
				}

				m_bAnimating = true; // animate or delay
			}

			if (m_curAnimationItem != null) {
				// End wait: the callback runs only once this reaches zero, and m_bAnimating is
				// cleared here.
				if(m_curAnimationItem.fTranslateRemainAfterDelay>0)
				{
					m_curAnimationItem.fTranslateRemainAfterDelay-=Time.deltaTime;
					if(m_curAnimationItem.fTranslateRemainAfterDelay<=0)
					{
						m_curAnimationItem.fTranslateRemainAfterDelay = 0;
						if(m_curAnimationItem.cbOnTranslateAnimationComplete!=null)
						{
							m_curAnimationItem.cbOnTranslateAnimationComplete();
						}
						m_curAnimationItem = null;
						m_bAnimating = false;
					}
				}
				else
				{
					// An item that starts with no distance to cover skips its start offset and
					// goes straight to the end wait or completion.
					if(m_curAnimationItem.fTranslateDeltaX!=0 || m_curAnimationItem.fTranslateDeltaY!=0)
					{
						// The start wait is counted down before any movement; the move begins on
						// the frame after it reaches zero.
						if(m_curAnimationItem.fTranslateStartOffset>0)
						{
							m_curAnimationItem.fTranslateStartOffset-=Time.deltaTime;
							if(m_curAnimationItem.fTranslateStartOffset<0)
							{
								m_curAnimationItem.fTranslateStartOffset = 0;
							}
						}
						else
						{
							// Step for this frame; a long frame can carry the position past the
							// target, which the check below corrects.
							float fTranslateThisTime = Time.deltaTime*m_curAnimationItem.fTranlateDeltaPerSecondX;
							float fTranslateThisTimeY = Time.deltaTime*m_curAnimationItem.fTranlateDeltaPerSecondY;

							float fNewTranslateX = m_curAnimationItem.fTranslateDeltaX-fTranslateThisTime;
							float fNewTranslateY = m_curAnimationItem.fTranslateDeltaY-fTranslateThisTimeY;

							Vector3 vec = new Vector3();
							if (m_curAnimationItem.bLocalPos)
							{
								vec = this.transform.localPosition;
							}
							else
							{
								vec = this.transform.position;
							}
							float fCurPosX = vec.x+fTranslateThisTime;
							float fCurPosY = vec.y+fTranslateThisTimeY;
							if (m_curAnimationItem.bLocalPos)
							{
								this.transform.localPosition = new Vector3(fCurPosX, fCurPosY, this.transform.localPosition.z);
							}
							else
							{
								this.transform.position = new Vector3(fCurPosX, fCurPosY, this.transform.position.z);
							}

							// Done when the remaining distance changes sign on either axis, or is
							// zero on both. An axis with zero delta gives a product of zero every
							// frame, so it never blocks finishing. For example, delta 10 at rate 5
							// with 0.5 s frames leaves 7.5, 5, 2.5, then 0, ending on the fourth
							// frame.
							if((fNewTranslateX*m_curAnimationItem.fTranslateDeltaX<0) 
							   || (fNewTranslateY*m_curAnimationItem.fTranslateDeltaY<0) 
							   ||((fNewTranslateX*m_curAnimationItem.fTranslateDeltaX==0)&&(fNewTranslateY*m_curAnimationItem.fTranslateDeltaY==0)))
							{
								// Snaps to the exact end point to remove any overshoot or drift
								// from summing steps.
								fCurPosX = m_curAnimationItem.fTranslateTargetX;
								fCurPosY = m_curAnimationItem.fTranslateTargetY;
								if (m_curAnimationItem.bLocalPos)
								{
									this.transform.localPosition = new Vector3(fCurPosX, fCurPosY, this.transform.localPosition.z);
								}
								else
								{
									this.transform.position = new Vector3(fCurPosX, fCurPosY, this.transform.position.z);
								}
								// Zeroing the delta keeps this item from moving again while its
								// end wait runs.
								m_curAnimationItem.fTranslateTargetX = 0;
								m_curAnimationItem.fTranslateTargetY = 0;
								m_curAnimationItem.fTranslateDeltaX = 0;
								m_curAnimationItem.fTranslateDeltaY = 0;
								if(m_curAnimationItem.fTranslateAfterDelay>0)
								{
									m_curAnimationItem.fTranslateRemainAfterDelay = m_curAnimationItem.fTranslateAfterDelay;
								}
								else
								{
									if(m_curAnimationItem.cbOnTranslateAnimationComplete!=null)
									{
										m_curAnimationItem.cbOnTranslateAnimationComplete();
									}
									// m_bAnimating stays true here; the next frame either starts
									// the next item or clears it.
									m_curAnimationItem=null;
								}
							}
							else
							{
								m_curAnimationItem.fTranslateDeltaX = fNewTranslateX;
								m_curAnimationItem.fTranslateDeltaY = fNewTranslateY;
							}
						}
					}
					else if(m_curAnimationItem.fTranslateAfterDelay>0)
					{
						m_curAnimationItem.fTranslateRemainAfterDelay = m_curAnimationItem.fTranslateAfterDelay;
					}
					else
					{
						if(m_curAnimationItem.cbOnTranslateAnimationComplete!=null)
						{
							m_curAnimationItem.cbOnTranslateAnimationComplete();
						}
						m_curAnimationItem=null;
					}
				}	
			}
		} else {
			m_bAnimating = false;
		}
	}

	/// <summary>
	/// True from the frame an item is taken until the queue is idle, waits included.
	/// </summary>
	public bool IsAnimating()
	{
		return m_bAnimating;
	}

	/// <summary>
	/// The target is stored in the delta fields and only becomes a delta when Update starts the
	/// item.
	/// </summary>
	public void AddGotoAnimation(float a_fTargetPosX, float a_fTargetPosY, float a_fDuration, bool a_bLocalPos = false, float a_fTimeOffset = 0, float a_fAfterDelay = 0, CallbackFunc a_lintener = null)
	{
		TranslateAnimationItem item = new TranslateAnimationItem();
		item.nTranslateAnimationType = 0;
		item.fDuration = a_fDuration;
		item.bLocalPos = a_bLocalPos;

		item.fTranslateDeltaX = a_fTargetPosX; // x coordinate for the translation vector
		item.fTranslateDeltaY = a_fTargetPosY; // y coordinate for the translation vector
		item.fTranslateStartOffset = a_fTimeOffset;  // offset on start of animation
		item.fTranslateAfterDelay = a_fAfterDelay;  // delay on animation end
		item.fTranslateRemainAfterDelay = 0;
		item.cbOnTranslateAnimationComplete = a_lintener;
		
		m_ltAnimationItems.Add(item);
	}

	/// <summary>
	/// The delta is relative to wherever the object is when this item starts.
	/// </summary>
	public void AddTranslateAnimation(float a_fDeltaX, float a_fDeltaY, float a_fDuration, bool a_bLocalPos = false, float a_fTimeOffset = 0, float a_fAfterDelay = 0, CallbackFunc a_lintener = null)
	{
		TranslateAnimationItem item = new TranslateAnimationItem();
		item.nTranslateAnimationType = 1;
		item.fDuration = a_fDuration;
		item.bLocalPos = a_bLocalPos;
		
		item.fTranslateDeltaX = a_fDeltaX; // x coordinate for the translation vector
		item.fTranslateDeltaY = a_fDeltaY; // y coordinate for the translation vector
		item.fTranslateStartOffset = a_fTimeOffset;  // offset on start of animation
		item.fTranslateAfterDelay = a_fAfterDelay;  // delay on animation end
		item.fTranslateRemainAfterDelay = 0;
		item.cbOnTranslateAnimationComplete = a_lintener;
		
		m_ltAnimationItems.Add(item);
	}

	/// <summary>
	/// Stops in place: the object stays where it is, and no callback runs for the dropped items.
	/// </summary>
	public void ClearAnimation()
	{
		m_curAnimationItem = null;
		m_ltAnimationItems.Clear();
		m_bAnimating = false;
	}
}
