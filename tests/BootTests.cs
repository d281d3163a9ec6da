using UnityEngine;
using Xunit;

// J01-J04, J07: start, logo, guest login, bundle download, main view
public class BootTests
{
	[Fact]
	public void GuestLoginReachesTheMainViewWithTheServersGold()
	{
		Game.ToMain();

		string strScreen = Game.Do("look");
		Assert.Contains("views: UIMain", strScreen);
		Assert.Contains(HString.ToMoneyString(DataManager.shared().appData.user.nUserGold), strScreen);
		Assert.True(DataManager.shared().appData.user.nUserGold > 0);
	}
}
