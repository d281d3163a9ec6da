using System;
using UnityEngine;
using Xunit;

// J46-J60: purchases, rewards, ads and the back key
public class ShopTests
{
	private static int Gold()
	{
		return DataManager.shared().appData.user.nUserGold;
	}

	// J46: the store stand-in answers unpaid; a purchase the test makes paid goes through the queue, the
	// signature check and procIAB, and the gold arrives once
	[Fact]
	public void InAppPurchaseIsGrantedOnlyWhenPaid()
	{
		Game.ToMain();
		int nGold = Gold();
		Game.Do("tap UIMain.OnChargeGoldBtn");
		Game.Do("wait 0.2");
		Assert.Contains("0) 1,000 골드 (1,100원)", Game.Do("look"));

		Game.Do("tap UIBuyGoldPopup.OnBtnBuy 0");
		Assert.Contains("cancelled, not paid", Game.Do("wait 1.5"));
		Assert.Equal(nGold, Gold());
		Assert.Equal(string.Empty, DataManager.GetString("IAB_QUEUE"));

		com.common.appdata.AppDataManager.PayNextPurchase = true;
		Game.Do("tap UIBuyGoldPopup.OnBtnBuy 0");
		Game.WaitForScreen("1,000 골드가 충전되었어요.");
		Assert.Equal(nGold + 1000, Gold());
		Assert.Contains(HString.ToMoneyString(nGold + 1000), Game.Do("look"));
		Assert.Equal(string.Empty, DataManager.GetString("IAB_QUEUE"));
		Assert.Contains("GPA.TEST-", DataManager.GetString("IAB_QUEUE_END_LIST"));
	}
}
