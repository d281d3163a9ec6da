// The start: what the scene held for the shop, reward, ad and quit popups (jobs J46-J60), beyond what their fields name:
// the buttons their prefabs wired to the popups' handlers, the share popup's two avatars (sprite parts, the face's
// frame animation) and the touch particle.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scene
{
	static partial void WireShop(SuperView a_superView)
	{
		// 아이템 공유 팝업: 주인공과 상대의 아바타 두 개, 공유 버튼들
		UIPopupShareEventItem share = a_superView.m_objViewPopupShareEventItem;
		share.Actors = new GameObject[2];
		for (int i = 0; i < share.Actors.Length; ++i)
		{
			GameObject objActor = new GameObject("Actor" + i);
			objActor.transform.SetParent(share.transform);
			foreach (string strPart in new string[] { "Front", "Item2", "Item1", "Body", "Face" })
			{
				GameObject objPart = new GameObject(strPart);
				objPart.transform.SetParent(objActor.transform);
				objPart.AddComponent<SpriteRenderer>();
			}
			objActor.transform.Find("Face").gameObject.AddComponent<HFrameAnimation>();
			objActor.AddComponent<PreviewActor>();
			share.Actors[i] = objActor;
		}
		AddShopButton(share, "BtnPostFacebook", share.OnBtnPostFacebook);
		AddShopButton(share, "BtnPostTwitter", share.OnBtnPostTwitter);
		AddShopButton(share, "BtnFacebookLink", share.OnBtnFacebookLink);
		AddShopButton(share, "BtnKakaoStoryPost", share.OnBtnKakaoStoryPost);
		AddShopButton(share, "BtnClose", share.OnBtnClose);

		UIPopupPostTwitter twitter = a_superView.m_objViewPostTwitter;
		AddShopButton(twitter, "BtnPostTwitter", twitter.OnBtnPostTwitter);
		AddShopButton(twitter, "BtnClose", twitter.OnBtnClose);

		UIPromotionPopup promotion = a_superView.m_objViewPopupPromotion;
		AddShopButton(promotion, "BtnBuy", promotion.OnBtnBuy);
		AddShopButton(promotion, "BtnClose", promotion.OnBtnClose);

		UIReview review = a_superView.m_objViewReview;
		AddShopButton(review, "BtnReview", review.OnBtnReview);
		AddShopButton(review, "BtnClose", review.OnBtnClose);

		UIPopupQuit quit = a_superView.m_objViewPopupQuit;
		AddShopButton(quit, "BtnKakaoLink", quit.OnBtnKakaoLink);
		AddShopButton(quit, "BtnQuit", quit.OnBtnQuit);
		AddShopButton(quit, "BtnClose", quit.OnBtnClose);

		// 종료 광고 팝업: 광고 칸 프리팹 (이미지, 이름, 버튼)
		UIQuitAdPopup qad = a_superView.m_objViewPopupQad;
		qad.Item = EngineHost.CreatePrefab("QadItem");
		qad.Item.AddComponent<Button>();
		AddShopButton(qad, "BtnQuit", qad.QuitGame);
		AddShopButton(qad, "BtnClose", qad.ClosePopup);

		// 터치 파티클: 1초 뒤 스스로 지워지는 파티클 하나
		GameObject objParticle = EngineHost.CreatePrefab("TouchParticle");
		GameObject objSystem = new GameObject("Particle");
		objSystem.transform.SetParent(objParticle.transform);
		objSystem.AddComponent<ParticleSystem>();
		objSystem.AddComponent<Renderer>();
		objParticle.AddComponent<Destroy>().time = 1f;
		a_superView.m_objTouchParticle = objParticle;
		GameObject objParent = new GameObject("TouchParticles");
		objParent.transform.SetParent(a_superView.transform);
		a_superView.m_tranTouchParticleParent = objParent.transform;
	}

	private static void AddShopButton(Component a_owner, string a_strName, UnityAction a_call)
	{
		GameObject objButton = new GameObject(a_strName);
		objButton.transform.SetParent(a_owner.transform);
		objButton.AddComponent<Button>().onClick.AddPersistentListener(a_call);
	}
}
