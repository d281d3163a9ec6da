/*
 * A title-scene sprite character that fades in when shown and fades out when hidden, deactivating
 * itself once the fade-out ends. Awake caches animation components from the same GameObject, and a
 * parent sets sorting through SetSpriteOrder.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;



/// <summary>
/// 타이틀 씬 연기용 캐릭(배우)
/// </summary>
public class VzActor : MonoBehaviour 
{
	[HideInInspector]	public VzActorItem actorItem;

	public SpriteRenderer	SprRenFace;
	public SpriteRenderer	SprRenBody;
	public SpriteRenderer	SprRenAcc;

	HAlphaAnimation m_aniAlpha;
	HScaleAnimation m_aniScale;
	HTranslateAnimation m_aniTranslate;

	int m_nSpriteOrder;

	void Awake()
	{
		m_aniAlpha = gameObject.GetComponent<HAlphaAnimation>();
		m_aniScale = gameObject.GetComponent<HScaleAnimation>();
		m_aniTranslate = gameObject.GetComponent<HTranslateAnimation>();
	}

	//부모로부터 호출됨.
	public void SetSpriteOrder(int a_nIndex)
	{
		m_nSpriteOrder = a_nIndex;

		// 레이어 0, 1 사용중
		SprRenBody.sortingOrder = m_nSpriteOrder + actorItem.nBodyOrder;
		// The face sits one above the base: with base 10 and nBodyOrder 0, body is 10 and face 11.
		SprRenFace.sortingOrder = m_nSpriteOrder + 1;
	}

	public void Show(float a_fDuration = 0.3f)
	{
		// Acting only while inactive keeps repeated Show calls from restarting the fade.
		if (false == gameObject.activeSelf)
		{
			gameObject.SetActive(true);
			FadeIn(a_fDuration);
		}
	}

	public void Hide(float a_fDuration = 0.3f)
	{
		if (true == gameObject.activeSelf)
		{ 
			FadeOut(a_fDuration);
		}
	}

	void FadeIn(float a_fDuration = 0.3f)
	{
		m_aniAlpha.AlphaAnimation(0.0f, 0.0f, 1.0f, a_fDuration, 0.0f, null);
	}

	void FadeOut(float a_fDuration = 0.3f)
	{
		// Deactivation waits for this callback, so the object stays active until the fade
		// completes.
		m_aniAlpha.AlphaAnimation(1.0f, 1.0f, 0.0f, a_fDuration, 0.0f, OnFadeOutEnd);
	}

	void OnFadeOutEnd()
	{
		gameObject.SetActive(false);
	}
}
