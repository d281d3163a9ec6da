// The start: what the scene held for the shop, reward, ad and quit popups, beyond what their fields name:
// the buttons their prefabs wired to the popups' handlers, the share popup's two avatars (sprite parts, the face's
// frame animation) and the touch particle.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scene
{
	static partial void WireShop(SuperView a_superView)
	{
		// 아이템 공유 팝업의 공유 버튼들 (아바타는 WireLobby)
		UIPopupShareEventItem share = a_superView.m_objViewPopupShareEventItem;
		WiredButton(share.transform, "BtnPostFacebook", share.OnBtnPostFacebook);
		WiredButton(share.transform, "BtnPostTwitter", share.OnBtnPostTwitter);
		WiredButton(share.transform, "BtnFacebookLink", share.OnBtnFacebookLink);
		WiredButton(share.transform, "BtnKakaoStoryPost", share.OnBtnKakaoStoryPost);
		WiredButton(share.transform, "BtnClose", share.OnBtnClose);

		UIPopupPostTwitter twitter = a_superView.m_objViewPostTwitter;
		WiredButton(twitter.transform, "BtnPostTwitter", twitter.OnBtnPostTwitter);
		WiredButton(twitter.transform, "BtnClose", twitter.OnBtnClose);

		UIPromotionPopup promotion = a_superView.m_objViewPopupPromotion;
		WiredButton(promotion.transform, "BtnBuy", promotion.OnBtnBuy);
		WiredButton(promotion.transform, "BtnClose", promotion.OnBtnClose);

		UIReview review = a_superView.m_objViewReview;
		WiredButton(review.transform, "BtnReview", review.OnBtnReview);
		WiredButton(review.transform, "BtnClose", review.OnBtnClose);

		UIPopupQuit quit = a_superView.m_objViewPopupQuit;
		WiredButton(quit.transform, "BtnKakaoLink", quit.OnBtnKakaoLink);
		WiredButton(quit.transform, "BtnQuit", quit.OnBtnQuit);
		WiredButton(quit.transform, "BtnClose", quit.OnBtnClose);

		// 종료 광고 팝업: 광고 칸 프리팹 (이미지, 이름, 버튼)
		UIQuitAdPopup qad = a_superView.m_objViewPopupQad;
		// One ad cell prefab is kept on the popup. It gets its Button here, so the cell can take
		// clicks.
		qad.Item = EngineHost.CreatePrefab("QadItem");
		qad.Item.AddComponent<Button>();
		WiredButton(qad.transform, "BtnQuit", qad.QuitGame);
		WiredButton(qad.transform, "BtnClose", qad.ClosePopup);

		// 터치 파티클: 1초 뒤 스스로 지워지는 파티클 하나
		GameObject objParticle = EngineHost.CreatePrefab("TouchParticle");
		// The ParticleSystem sits on a child named "Particle", not on the prefab root. The timer
		// sits on the root, so the child goes with it.
		GameObject objSystem = new GameObject("Particle");
		objSystem.transform.SetParent(objParticle.transform);
		objSystem.AddComponent<ParticleSystem>();
		objSystem.AddComponent<ParticleSystemRenderer>();
		objParticle.AddComponent<Destroy>().time = 1f;
		// This object is kept as a template. TouchParticles under the SuperView is the parent kept
		// for the particles spawned from it, so they move and go with the SuperView.
		a_superView.m_objTouchParticle = objParticle;
		GameObject objParent = new GameObject("TouchParticles");
		objParent.transform.SetParent(a_superView.transform);
		a_superView.m_tranTouchParticleParent = objParent.transform;
	}
}
