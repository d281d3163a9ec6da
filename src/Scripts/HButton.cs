/*
 * Turns a sprite into a screen-space button. Each frame it builds a hit polygon from the object's
 * screen position, scale and rotation, reads either the left mouse button or the touch list, and
 * turns that input into callbacks for press, repeat while held, long press, release inside,
 * release and leaving the area. The polygon is cached in m_plTouchArea. It is rebuilt only when it
 * has fewer than two points or when the world position or lossy scale differs from the last build,
 * and IsButtonSelected, IsButtonDown and onLateUpdate all share that cache. onLateUpdate carries
 * the pressed state in m_bButtonDown from frame to frame, so release-inside and repeat callbacks
 * only follow a press it accepted earlier. It ends by choosing the sprite and colour for the
 * current state. IsButtonSelected and IsButtonDown only poll the input; they fire no callbacks and
 * leave the pressed state alone.
 */
using UnityEngine;

public class HButton : HObject {

	/// <summary>
	/// Shared by every button. When true, all three input paths read the left mouse button and the
	/// cursor; when false, they read Input touches.
	/// </summary>
	public static bool		HUIBUTTON_CHECK_MOUSE = true;
	
	/// <summary>
	/// In toggle mode each accepted release inside flips m_bButtonToggleActive. The idle sprite is
	/// then SpriteImages[1] while active and SpriteImages[0] otherwise.
	/// </summary>
	public bool				BUTTON_MODE_TOGGLE = false;
	/// <summary>
	/// When true, the sprite colour takes its RGB from SpriteColor; when false, the renderer's
	/// current RGB is kept and only alpha is set.
	/// </summary>
	public bool				ApplyUseSpriteColor = false;

	/// <summary>
	/// Custom hit-polygon vertices in screen pixels before scaling. Each one is multiplied by
	/// lossyScale and offset from the object's screen position. An empty array falls back to a
	/// rectangle sized from SpriteImages[0].
	/// </summary>
	public Vector2[]		VectorTouchArea;
	/// <summary>
	/// When false, the VectorTouchArea points are measured from the bottom-left of the scaled
	/// sprite rect, because half its size is subtracted. When true, they are measured from the
	/// object's centre.
	/// </summary>
	public bool				VectorTouchAreaFromCenter = false;
	/// <summary>
	/// Screen-space copy of the last built vertices, taken before any rotation. It differs from the
	/// polygon when the object is rotated on z.
	/// </summary>
	public Vector2[]		VectorCurTouchArea;

	public Color			SpriteColor = new Color(1, 1, 1, 1);

	/// <summary>
	/// Cached hit polygon in screen pixels. Having fewer than two points marks it stale, which
	/// forces a rebuild on the next check.
	/// </summary>
	private HPolygon		m_plTouchArea = new HPolygon();
	public const int		BUTTON_CHECK_TYPE_TOUCH_DOWN			= 0;
	public const int		BUTTON_CHECK_TYPE_TOUCH					= 1;
	public const int		BUTTON_CHECK_TYPE_TOUCH_UP_INSIDE		= 2;
	public const int		BUTTON_CHECK_TYPE_LONG_TOUCH			= 3;
	
	private CallbackFunc	m_cbOnTouchDown = null;
	private CallbackFunc	m_cbOnTouch = null;
	private CallbackFunc	m_cbOnTouchUpInside = null;
	private CallbackFunc	m_cbOnLongTouch = null;
	private CallbackFunc	m_cbOnActiveEnd = null;
	private CallbackFunc	m_cbOnTouchUp = null;

	private CallbackFuncArg	m_cbOnTouchDownArg = null;
	private CallbackFuncArg	m_cbOnTouchArg = null;
	private CallbackFuncArg	m_cbOnTouchUpInsideArg = null;
	private CallbackFuncArg	m_cbOnLongTouchArg = null;

	private bool			m_bButtonToggleActive = false;
	/// <summary>
	/// When true, the touch path tracks the finger that began the press and skips every other
	/// fingerId until that finger ends or is cancelled.
	/// </summary>
	private bool			m_bCheckFingerID = false;
	/// <summary>
	/// Set only by an accepted press. It is cleared on release, when events are disabled, or when
	/// the button is paused. The release-inside and repeat callbacks both require it.
	/// </summary>
	private bool			m_bButtonDown = false;
	
	/// <summary>
	/// Repeat interval in seconds for the held callback, and the timer that counts toward it.
	/// </summary>
	private float			m_fTouchingDelay = 0;
	private float			m_fCurTouchingDelay = 0;

	/// <summary>
	/// Long-press threshold in seconds, the held-time counter, and a one-shot flag that is re-armed
	/// on each accepted press.
	/// </summary>
	private float			m_fLongTouchRecTime = 2.5f;
	private float			m_fLongTouchDeltaTime = 0;
	private bool			m_bLongTouchReady = true;

	private AudioClip		m_audioButtonSound = null;
	private bool			m_bPlayButtonSound = true;
	private bool			m_bCheckButtonEvent = true;
	/// <summary>
	/// When false, a press that starts outside still marks the button down, so moving onto it and
	/// releasing there fires release-inside.
	/// </summary>
	private bool			m_bCheckOnlyTouchDownInsideEvent = true;
	private bool			m_bTouchPolygonAutoUpdate = true;

	/// <summary>
	/// The fingerId of the touch being tracked, or -1 when no finger is tracked.
	/// </summary>
	private int				m_nCurFingerIndex = -1;
	
	/// <summary>
	/// Position and scale from the last polygon build. The polygon is rebuilt when either one
	/// differs.
	/// </summary>
	Vector3					m_vtLastPos = Vector3.zero;
	Vector3					m_vtLastScale = new Vector3(1, 1, 1);

	/// <summary>
	/// Points every Canvas found under this object at Camera.main.
	/// </summary>
	public void InitCanvas() {
		Canvas[] allCanvas = GetComponentsInChildren<Canvas>();
		for(int i = 0; i < allCanvas.Length; i++) {
			allCanvas[i].worldCamera = Camera.main;
		}
	}

	public void SetCheckOnlyTouchDownInsideEvent(bool a_bCheck) {
		m_bCheckOnlyTouchDownInsideEvent = a_bCheck;
	}

	public void SetCheckButtonEvent(bool a_bCheck) {
		m_bCheckButtonEvent = a_bCheck;
	}

	/// <summary>
	/// True while the mouse button is held with the cursor inside, or while any Moved or Stationary
	/// touch is inside. Before testing, it rebuilds a stale polygon whatever the auto-update flag
	/// says.
	/// </summary>
	public bool IsButtonSelected() {
		if(!gameObject.activeSelf) {
			return false;
		}
		// Rebuild test, also used in IsButtonDown and onLateUpdate: there are too few points, or
		// the transform has moved or rescaled since the last build.
		if(m_plTouchArea.size() < 2 || m_vtLastScale != transform.lossyScale || m_vtLastPos != transform.position) {
			// z is forced to 0 before projecting, so only the x and y screen coordinates are used
			// below.
			Vector3 vtPos = Camera.main.WorldToScreenPoint(new Vector3(transform.position.x, transform.position.y, 0));
			if(VectorTouchArea.Length > 0) {
				m_plTouchArea.clear();	
				VectorCurTouchArea = new Vector2[VectorTouchArea.Length];
				for(int i = 0; i < VectorTouchArea.Length; i++) {
					Vector2 vt = new Vector2(transform.lossyScale.x * VectorTouchArea[i].x, transform.lossyScale.y * VectorTouchArea[i].y);
					vt.x += vtPos.x;
					vt.y += vtPos.y;

					if(!VectorTouchAreaFromCenter) {
						// For example, a 100x40 sprite at lossyScale 1 shifts each point by (-50,
						// -20), which moves the origin to the sprite's bottom-left.
						Vector3 vRectSize = new Vector3(SpriteImages[0].rect.width * transform.lossyScale.x, SpriteImages[0].rect.height * transform.lossyScale.y, 0);
						vt.x -= vRectSize.x / 2;
						vt.y -= vRectSize.y / 2;
					}
					m_plTouchArea.addPoint(vt.x, vt.y);
					VectorCurTouchArea[i] = vt;
				}
			} else {
				Vector3 vRectSize = new Vector3(SpriteImages[0].rect.width * transform.lossyScale.x, SpriteImages[0].rect.height * transform.lossyScale.y, 0);
				Rect rc = new Rect(vtPos.x, vtPos.y, vRectSize.x, vRectSize.y);
				// The size is further scaled by HScreen and divided by HCamera.Scale. For example,
				// 100x40 with screen scale 1 and camera Scale 2 gives 50x20; centred on (300,
				// 200), the corners run from (275, 190) to (325, 210).
				rc.width *= HScreen.GetScaleX() / HCamera.Scale;
				rc.height *= HScreen.GetScaleY() / HCamera.Scale;
				rc.x -= rc.width / 2;
				rc.y -= rc.height / 2;
					
				m_plTouchArea.clear();	
				m_plTouchArea.addPoint(rc.x, rc.y);
				m_plTouchArea.addPoint(rc.x + rc.width, rc.y);
				m_plTouchArea.addPoint(rc.x + rc.width, rc.y + rc.height);
				m_plTouchArea.addPoint(rc.x, rc.y + rc.height);
				VectorCurTouchArea = new Vector2[m_plTouchArea.size()];
				for(int i = 0; i < m_plTouchArea.size(); i++) {
					VectorCurTouchArea[i] = m_plTouchArea.getPoint(i);
				}
			}
			
			// This tests the quaternion's z component, not an angle. The polygon is then turned
			// about the object's screen position by the Euler z angle.
			if(transform.rotation.z != 0) {
				m_plTouchArea.Rotate(vtPos, transform.rotation.eulerAngles.z);
			}

			m_vtLastScale = transform.lossyScale;
			m_vtLastPos = transform.position;
		}
		
		bool bSelected = false;
		
		if(HUIBUTTON_CHECK_MOUSE) {
			bool bTouchDown = Input.GetMouseButton(0);
			if(bTouchDown) {
				Vector2[] currCheckPoints = null;
				
				currCheckPoints = new Vector2[1];
				currCheckPoints[0].x = Input.mousePosition.x;
				currCheckPoints[0].y = Input.mousePosition.y;
				
				bSelected = false;

				for(int i = 0; i < currCheckPoints.Length ; i++)
				{
					if(m_plTouchArea.IsContain(currCheckPoints[i])) {
						bSelected = true;
						break;
					}
				}
			}
		} else {
			if(Input.touchCount > 0) {
				for(int j=0; j < Input.touchCount; j++) {
					Touch touch = Input.GetTouch(j);
					
					// Touches in their Began, Ended or Canceled frame are skipped, so a touch that
					// has only just started is not reported yet.
					if(!touch.phase.Equals(TouchPhase.Moved) && !touch.phase.Equals(TouchPhase.Stationary)) {
						continue;
					}
					
					Vector2 vtPos1 = new Vector2();
					vtPos1.x = touch.position.x;
					vtPos1.y = touch.position.y;
					
					if(m_plTouchArea.IsContain(vtPos1)) {
						bSelected = true;
					}

					if(bSelected) {
						break;
					}
				}
			}
		}

		return bSelected;
	}


	/// <summary>
	/// True only in the frame a press starts inside the polygon: the mouse button going down this
	/// frame, or a touch in its Began phase.
	/// </summary>
	public bool IsButtonDown() {
		if(!gameObject.activeSelf) {
			return false;
		}
		if(m_plTouchArea.size() < 2 || m_vtLastScale != transform.lossyScale || m_vtLastPos != transform.position) {
			Vector3 vtPos = Camera.main.WorldToScreenPoint(new Vector3(transform.position.x, transform.position.y, 0));
			if(VectorTouchArea.Length > 0) {
				m_plTouchArea.clear();	
				VectorCurTouchArea = new Vector2[VectorTouchArea.Length];
				for(int i = 0; i < VectorTouchArea.Length; i++) {
					Vector2 vt = new Vector2(transform.lossyScale.x * VectorTouchArea[i].x, transform.lossyScale.y * VectorTouchArea[i].y);
					vt.x += vtPos.x;
					vt.y += vtPos.y;
					if(!VectorTouchAreaFromCenter) {
						Vector3 vRectSize = new Vector3(SpriteImages[0].rect.width * transform.lossyScale.x, SpriteImages[0].rect.height * transform.lossyScale.y, 0);
						vt.x -= vRectSize.x / 2;
						vt.y -= vRectSize.y / 2;
					}
					m_plTouchArea.addPoint(vt.x, vt.y);
					VectorCurTouchArea[i] = vt;
				}
			} else {
				Vector3 vRectSize = new Vector3(SpriteImages[0].rect.width * transform.lossyScale.x, SpriteImages[0].rect.height * transform.lossyScale.y, 0);
				Rect rc = new Rect(vtPos.x, vtPos.y, vRectSize.x, vRectSize.y);
				rc.width *= HScreen.GetScaleX() / HCamera.Scale;
				rc.height *= HScreen.GetScaleY() / HCamera.Scale;
				rc.x -= rc.width / 2;
				rc.y -= rc.height / 2;
					
				m_plTouchArea.clear();	
				m_plTouchArea.addPoint(rc.x, rc.y);
				m_plTouchArea.addPoint(rc.x + rc.width, rc.y);
				m_plTouchArea.addPoint(rc.x + rc.width, rc.y + rc.height);
				m_plTouchArea.addPoint(rc.x, rc.y + rc.height);
				VectorCurTouchArea = new Vector2[m_plTouchArea.size()];
				for(int i = 0; i < m_plTouchArea.size(); i++) {
					VectorCurTouchArea[i] = m_plTouchArea.getPoint(i);
				}
			}
			
			if(transform.rotation.z != 0) {
				m_plTouchArea.Rotate(vtPos, transform.rotation.eulerAngles.z);
			}

			m_vtLastScale = transform.lossyScale;
			m_vtLastPos = transform.position;
		}
		
		bool bDown = false;
		bool bSelected = false;
		
		if(HUIBUTTON_CHECK_MOUSE) {
			// The button-down state and the cursor hit are computed separately, and both must hold
			// for the result.
			bSelected = Input.GetMouseButtonDown(0);
			Vector2[] currCheckPoints = null;
			currCheckPoints = new Vector2[1];
			currCheckPoints[0].x = Input.mousePosition.x;
			currCheckPoints[0].y = Input.mousePosition.y;
				
			bDown = false;

			for(int i=0; i < currCheckPoints.Length ; i++)
			{
				if(m_plTouchArea.IsContain(currCheckPoints[i])) {
					bDown = true;
					break;
				}
			}
		} else {
			if(Input.touchCount > 0) {
				for(int j=0; j < Input.touchCount; j++) {
					Touch touch = Input.GetTouch(j);
					Vector2 vtPos1 = new Vector2();
					vtPos1.x = touch.position.x;
					vtPos1.y = touch.position.y;

					if(touch.phase.Equals(TouchPhase.Began) && m_plTouchArea.IsContain(vtPos1)) {
						bSelected = true;
					}
					if(m_plTouchArea.IsContain(vtPos1)) {
						bDown = true;
					}

					// The loop stops at the first touch inside the polygon, so only that touch's
					// phase can set bSelected.
					if(bDown) {
						break;
					}
				}
			}
		}

		return (bSelected && bDown) ? true : false;
	}

	public void SetButtonSoundOn(bool a_bOn) {
		m_bPlayButtonSound = a_bOn;
	}
	
	public void SetCheckFingerID(bool a_bCheck) {
		m_bCheckFingerID = a_bCheck;
	}

	public void SetActiveEndFunc(CallbackFunc a_cbOnActiveEnd) {
		m_cbOnActiveEnd = a_cbOnActiveEnd;
	}

	public void SetTouchUpFunc(CallbackFunc a_cbOnTouchUp) {
		m_cbOnTouchUp = a_cbOnTouchUp;
	}

	public void SetCallbackFunc(CallbackFunc a_cbTouchDown, CallbackFunc a_cbTouch, CallbackFunc a_cbTouchUpInside, CallbackFunc a_cbOnLongTouch = null) {
		m_cbOnTouchDown = a_cbTouchDown;
		m_cbOnTouch = a_cbTouch;
		m_cbOnTouchUpInside = a_cbTouchUpInside;
		m_cbOnLongTouch = a_cbOnLongTouch;
	}

	public void SetCallbackFunc(CallbackFuncArg a_cbTouchDown, CallbackFuncArg a_cbTouch, CallbackFuncArg a_cbTouchUpInside, CallbackFuncArg a_cbOnLongTouch = null) {
		m_cbOnTouchDownArg = a_cbTouchDown;
		m_cbOnTouchArg = a_cbTouch;
		m_cbOnTouchUpInsideArg = a_cbTouchUpInside;
		m_cbOnLongTouchArg = a_cbOnLongTouch;
	}

	public void SetLongTouchRecTime(float a_fTime) {
		m_fLongTouchRecTime = a_fTime;
	}

	/// <summary>
	/// Zero makes the held callback fire every frame.
	/// </summary>
	public void SetTouchingDelay(float a_fDelay) {
		m_fTouchingDelay = a_fDelay;
	}

	public void SetButtonToggleMode(bool a_bToggleMode) {
		BUTTON_MODE_TOGGLE = a_bToggleMode;
	}

	public void SetButtonToggleActive(bool a_bActive) {
		m_bButtonToggleActive = a_bActive;
	}

	public bool GetButtonToggleActive() {
		return m_bButtonToggleActive;
	}

	/// <summary>
	/// Clears the polygon so that the next check rebuilds it from the transform.
	/// </summary>
	public void UpdateTouchRect() {
		m_plTouchArea.clear();
	}

	/// <summary>
	/// The rectangle lasts until a rebuild replaces it. onLateUpdate rebuilds only while
	/// auto-update is on and the transform has changed, but the two polling methods rebuild under
	/// that condition regardless.
	/// </summary>
	public void SetTouchRect(Rect a_rcRect) {
		m_plTouchArea.clear();
		m_plTouchArea.addPoint(a_rcRect.x, a_rcRect.y);
		m_plTouchArea.addPoint(a_rcRect.x + a_rcRect.width, a_rcRect.y);
		m_plTouchArea.addPoint(a_rcRect.x + a_rcRect.width, a_rcRect.y + a_rcRect.height);
		m_plTouchArea.addPoint(a_rcRect.x, a_rcRect.y + a_rcRect.height);
	}

	/// <summary>
	/// Returns the cached instance itself, so changes made through it affect hit testing.
	/// </summary>
	public HPolygon GetTouchPolygon() {
		return m_plTouchArea;
	}

	public void SetTouchPolygonAutoUpdate(bool a_bUpdate) {
		m_bTouchPolygonAutoUpdate = a_bUpdate;
	}

	/// <summary>
	/// Loads the default clip once, then plays it at the origin at volume 0.15. It does not check
	/// m_bPlayButtonSound.
	/// </summary>
	protected void PlayButtonSound() {
		if(m_audioButtonSound == null) {
			m_audioButtonSound = DataManager.GetDefaultButtonSound();
		}
		if(m_audioButtonSound != null) {
			HUtil.PlayClipAtPoint(m_audioButtonSound, new Vector3(0,0,0), 0.15f);
		}
	}

	/// <summary>
	/// Runs once per frame. In order it handles the disabled and paused exits, refreshes the
	/// polygon, gathers the input flags, processes press then release then hold, and finally draws
	/// the sprite.
	/// </summary>
	protected override void onLateUpdate () {
		// With events off, a pending press is closed with m_cbOnTouchUp and finger tracking is
		// reset, but the sprite is left as it was.
		if(!m_bCheckButtonEvent) {
			if(m_bButtonDown && m_cbOnTouchUp != null) {
				m_cbOnTouchUp();	
			}
			
			m_bButtonDown = false;
			
			m_nCurFingerIndex = -1;
			return;
		}
		
		// While inactive, or while time is paused for a button not using real time, it shows the
		// idle sprite and closes any press. m_nCurFingerIndex is kept here.
		if(!m_bActive || (!bUseRealTime && Time.timeScale <= 0)) {
			SpriteRendererObject.sprite = SpriteImages[BUTTON_MODE_TOGGLE ? (m_bButtonToggleActive ? 1 : 0) : (0)];
			if(ApplyUseSpriteColor) {
				SpriteRendererObject.color = new Color(SpriteColor.r, SpriteColor.g, SpriteColor.b, m_fAlpha);
			}
			if(m_bButtonDown && m_cbOnTouchUp != null) {
				m_cbOnTouchUp();
			}
			m_bButtonDown = false;
			return;
		}

		if(m_bTouchPolygonAutoUpdate) {
			if(m_plTouchArea.size() < 2 || m_vtLastScale != transform.lossyScale || m_vtLastPos != transform.position) {
				Vector3 vtPos = Camera.main.WorldToScreenPoint(new Vector3(transform.position.x, transform.position.y, 0));
				if(VectorTouchArea.Length > 0) {
					m_plTouchArea.clear();	
					VectorCurTouchArea = new Vector2[VectorTouchArea.Length];
					for(int i = 0; i < VectorTouchArea.Length; i++) {
						Vector2 vt = new Vector2(transform.lossyScale.x * VectorTouchArea[i].x, transform.lossyScale.y * VectorTouchArea[i].y);
						vt.x += vtPos.x;
						vt.y += vtPos.y;

						if(!VectorTouchAreaFromCenter) {
							Vector3 vRectSize = new Vector3(SpriteImages[0].rect.width * transform.lossyScale.x, SpriteImages[0].rect.height * transform.lossyScale.y, 0);
							vt.x -= vRectSize.x / 2;
							vt.y -= vRectSize.y / 2;
						}
						m_plTouchArea.addPoint(vt.x, vt.y);
						VectorCurTouchArea[i] = vt;
					}
				} else {
					Vector3 vRectSize = new Vector3(SpriteImages[0].rect.width * transform.lossyScale.x, SpriteImages[0].rect.height * transform.lossyScale.y, 0);
					Rect rc = new Rect(vtPos.x, vtPos.y, vRectSize.x, vRectSize.y);
					rc.width *= HScreen.GetScaleX() / HCamera.Scale;
					rc.height *= HScreen.GetScaleY() / HCamera.Scale;
					rc.x -= rc.width / 2;
					rc.y -= rc.height / 2;
					
					m_plTouchArea.clear();	
					m_plTouchArea.addPoint(rc.x, rc.y);
					m_plTouchArea.addPoint(rc.x + rc.width, rc.y);
					m_plTouchArea.addPoint(rc.x + rc.width, rc.y + rc.height);
					m_plTouchArea.addPoint(rc.x, rc.y + rc.height);
					VectorCurTouchArea = new Vector2[m_plTouchArea.size()];
					for(int i = 0; i < m_plTouchArea.size(); i++) {
						VectorCurTouchArea[i] = m_plTouchArea.getPoint(i);
					}
				}
				
				if(transform.rotation.z != 0) {
					m_plTouchArea.Rotate(vtPos, transform.rotation.eulerAngles.z);
				}

				m_vtLastScale = transform.lossyScale;
				m_vtLastPos = transform.position;
			}
		}
		
		bool bSelected = false;
		bool bTouchDown = false;
		
		bool bTouch = false;
		bool bTouchUp = false;
		
		if(HUIBUTTON_CHECK_MOUSE) {
			Vector2[] currCheckPoints = null;
			bTouchDown = Input.GetMouseButtonDown(0);
			bTouch = Input.GetMouseButton(0);
			// A mouse press and release in the same frame counts only as a press.
			bTouchUp = bTouchDown ? false : Input.GetMouseButtonUp(0);
			
			currCheckPoints = new Vector2[1];
			currCheckPoints[0].x = Input.mousePosition.x;
			currCheckPoints[0].y = Input.mousePosition.y;
			
			bSelected = false;

			for(int i = 0; i < currCheckPoints.Length ; i++)
			{
				if(m_plTouchArea.IsContain(currCheckPoints[i])) {
					bSelected = true;
					break;
				}
			}
		} else {
			if(Input.touchCount > 0) {
				for(int j = 0; j < Input.touchCount; j++) {
					Touch touch = Input.GetTouch(j);
					// Once a finger is tracked, other fingers are ignored when the ID check is on.
					if(m_bCheckFingerID && m_nCurFingerIndex >= 0 && m_nCurFingerIndex != touch.fingerId) {
						continue;
					}
					Vector2 vtPos = new Vector2();
					vtPos.x = touch.position.x;
					vtPos.y = touch.position.y;

					if(m_plTouchArea.IsContain(vtPos)) {
						bSelected = true;
					}
					
					// Touches outside the polygon set no phase flags, so a finger that lifts
					// outside produces no release from this loop.
					if(!m_plTouchArea.IsContain(vtPos)) {
						continue;
					}
					
					if(touch.phase.Equals(TouchPhase.Began)) {
						bTouchDown = true;
						bTouch = true;
						
						m_nCurFingerIndex = touch.fingerId;
					} else if(touch.phase.Equals(TouchPhase.Stationary)) {
						bTouch = true;
					} else if(touch.phase.Equals(TouchPhase.Moved)) {
						bTouch = true;
					} else if(touch.phase.Equals(TouchPhase.Ended)) {
						bTouchUp = true;
						m_nCurFingerIndex = -1;
					} else if(touch.phase.Equals(TouchPhase.Canceled)) {
						bTouchUp = true;
						m_nCurFingerIndex = -1;
					}
				}
			} else {
				// With no touches left, a tracked finger becomes a release. Otherwise
				// m_bButtonDown is cleared without calling m_cbOnTouchUp.
				if(m_nCurFingerIndex >= 0) {
					bTouchUp = true;
					m_nCurFingerIndex = -1;
				} else {
					m_bButtonDown = false;
				}
			}
		}
		
		// Process
		if(bTouchDown) {
			// A press is accepted only inside the polygon and only once until it is released.
			if(bSelected && !m_bButtonDown) {
				if(m_cbOnTouchDown != null) {
					m_cbOnTouchDown();
				}
				if(m_cbOnTouchDownArg != null) {
					m_cbOnTouchDownArg(m_objCallbackArgument);
				}
				
				// The repeat timer starts full, so the held callback also fires in the same frame,
				// because bTouch is true alongside bTouchDown.
				m_fCurTouchingDelay = m_fTouchingDelay;
				m_fLongTouchDeltaTime = 0;
				
				if(m_bPlayButtonSound) {
					if(m_audioButtonSound == null) {
						m_audioButtonSound = DataManager.GetDefaultButtonSound();
					}
					if(m_audioButtonSound != null) {
						HUtil.PlayClipAtPoint(m_audioButtonSound, new Vector3(0,0,0), 0.15f);
					}
				}

				m_bLongTouchReady = true;
				m_bButtonDown = true;
			}
			
			if(!m_bCheckOnlyTouchDownInsideEvent) {
				m_bLongTouchReady = true;
				m_bButtonDown = true;
			}
		} else if(bTouchUp) {
			// Release inside after an accepted press flips the toggle and fires release-inside. A
			// release outside fires m_cbOnActiveEnd instead.
			if(bSelected && m_bButtonDown) {
				if(BUTTON_MODE_TOGGLE) {
					m_bButtonToggleActive = m_bButtonToggleActive ? false : true;
				}
				
				if(m_cbOnTouchUpInside != null) {
					m_cbOnTouchUpInside();
				}
				if(m_cbOnTouchUpInsideArg != null) {
					m_cbOnTouchUpInsideArg(m_objCallbackArgument);
				}
				
				m_fCurTouchingDelay = 0;
				m_fLongTouchDeltaTime = 0;
			} else if(m_cbOnActiveEnd != null && !bSelected) {
				m_cbOnActiveEnd();
			}
			
			// m_cbOnTouchUp follows any accepted press, whether the release was inside or outside.
			if(m_bButtonDown && m_cbOnTouchUp != null) {
				m_cbOnTouchUp();
			}
			m_bButtonDown = false;
		}
		
		// Hold handling runs after the press and release branches of the same frame.
		if(bTouch) {
			if(bSelected && m_bButtonDown) {
				// With a delay of 0.5, the callback fires on the press frame, then the timer
				// resets to 0 and must add up to 0.5 seconds of Time.deltaTime before the next
				// call.
				if(m_fCurTouchingDelay >= m_fTouchingDelay) {
					if(m_cbOnTouch != null) {
						m_cbOnTouch();
					}
					if(m_cbOnTouchArg != null) {
						m_cbOnTouchArg(m_objCallbackArgument);
					}
					
					m_fCurTouchingDelay = 0;	
				} else {
					m_fCurTouchingDelay += Time.deltaTime;
				}

				// With the default 2.5, about 2.5 seconds of holding fires the long press once.
				// The counter then restarts but the flag blocks any repeat until the next press.
				// If both variants are set, the first one clears the flag, so only the no-argument
				// one fires.
				if(m_fLongTouchDeltaTime >= m_fLongTouchRecTime) {
					if(m_cbOnLongTouch != null && m_bLongTouchReady) {
						m_cbOnLongTouch();
						
						m_bLongTouchReady = false;
					}

					if(m_cbOnLongTouchArg != null && m_bLongTouchReady) {
						m_cbOnLongTouchArg(m_objCallbackArgument);
						
						m_bLongTouchReady = false;
					}

					m_fLongTouchDeltaTime = 0;
				} else {
					m_fLongTouchDeltaTime += Time.deltaTime;
				}
			} else {
				// While held outside, or without an accepted press, m_cbOnActiveEnd fires every
				// frame and both timers reset.
				if(m_cbOnActiveEnd != null && !bSelected) {
					m_cbOnActiveEnd();
				}
				
				m_fCurTouchingDelay = 0;
				m_fLongTouchDeltaTime = 0;
			}
		}
		
		// Sprite Display
		if(!BUTTON_MODE_TOGGLE) {
			if(bSelected && bTouch) {
				SpriteRendererObject.sprite = SpriteImages[1];
				// If no pressed sprite exists, the normal sprite is shown at 60% alpha instead.
				if(SpriteRendererObject.sprite == null && SpriteImages[0] != null) {
					SpriteRendererObject.sprite = SpriteImages[0];
					if(ApplyUseSpriteColor) {
						SpriteRendererObject.color = new Color(SpriteColor.r, SpriteColor.g, SpriteColor.b, m_fAlpha * 0.6f);
					} else {
						SpriteRendererObject.color = new Color(SpriteRendererObject.color.r, SpriteRendererObject.color.g, SpriteRendererObject.color.b, m_fAlpha * 0.6f);
					}
				} else {
					if(ApplyUseSpriteColor) {
						SpriteRendererObject.color = new Color(SpriteColor.r, SpriteColor.g, SpriteColor.b, m_fAlpha);
					} else {
						SpriteRendererObject.color = new Color(SpriteRendererObject.color.r, SpriteRendererObject.color.g, SpriteRendererObject.color.b, m_fAlpha);
					}
				}
			} else {
				// Outside toggle mode this index is always 0.
				SpriteRendererObject.sprite = SpriteImages[BUTTON_MODE_TOGGLE? (m_bButtonToggleActive? 1 : 0) : (0)];
				if(ApplyUseSpriteColor) {
					SpriteRendererObject.color = new Color(SpriteColor.r, SpriteColor.g, SpriteColor.b, m_fAlpha);
				} else {
					SpriteRendererObject.color = new Color(SpriteRendererObject.color.r, SpriteRendererObject.color.g, SpriteRendererObject.color.b, m_fAlpha);
				}
			}
		} else {
			// In toggle mode, SpriteColor is applied whole, including its own alpha, instead of
			// m_fAlpha.
			SpriteRendererObject.sprite = bSelected && bTouch ? SpriteImages[1] : SpriteImages[BUTTON_MODE_TOGGLE? (m_bButtonToggleActive? 1 : 0) : (0)];
			if(ApplyUseSpriteColor) {
				SpriteRendererObject.color = SpriteColor;
			}
		}
	}
}
