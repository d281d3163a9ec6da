using System;
using System.IO;
using UnityEngine;
using Xunit;

// the rules the jobs rest on: the launch log the launch report sends, the user block of every answer
public class DataTests
{
	[Fact]
	public void LaunchLogCountsTodaysLaunchesUntilReported()
	{
		EngineHost.PersistentDataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		string strToday = DateTime.Now.ToString("yyyyMMdd");

		new DBItem().AppLaunch();
		DBItem dbItem = new DBItem();
		dbItem.AppLaunch();

		Assert.Equal(strToday + "`2`1", dbItem.GetNotReportedLaunchData());
		dbItem.ReportLaunchDataSuccess();
		Assert.Equal(string.Empty, dbItem.GetNotReportedLaunchData());
	}

	[Fact]
	public void UserBlockReadsEachCurrencyByItsOwnTag()
	{
		UserData user = new UserData();

		user.FromUserDataString("<rc>1</rc><usdt><ug3>1500</ug3><ug2>7</ug2><ug>30</ug><bo>x</bo><uis>30001`31002</uis></usdt>");

		Assert.Equal(1500, user.nUserGold);
		Assert.Equal(7, user.nUserCur2);
		Assert.Equal(30, user.nUserLemon);
		Assert.False(user.bBannerOff);
		Assert.True(user.HasItem(31002));
		Assert.False(user.HasItem(31001));

		// a reset forgets the account's items and events
		Game.Start();
		user.FromUserDataString("<rc>1</rc><usdt><uis>31002</uis><ues>7</ues></usdt>");
		user.ResetData();
		Assert.False(user.HasItem(31002));
		Assert.False(user.HasEvent(7));
	}

	// J09 J15: a save keeps the hero whose route is being played
	[Fact]
	public void SaveKeepsTheCurrentHero()
	{
		SaveDataItem game = new SaveDataItem();
		game.nHeroIndex = 3;
		game.nSceneNo = 5;

		SaveDataItem loaded = new SaveDataItem();
		loaded.FromDataString(game.ToDataString());

		Assert.Equal(3, loaded.nHeroIndex);
		Assert.Equal(5, loaded.nSceneNo);

		// an older save with fewer heroes: the missing ones start afresh
		loaded.FromDataString("<idx>0</idx><hidx>1</hidx><scidx>2</scidx><heroitems><heroitem><nHeroNo>1</nHeroNo><nLovePoint>7</nLovePoint></heroitem></heroitems>");
		loaded.AddLovePoint(4, 5);
		Assert.Equal(7, loaded.GetLovePoint(0));
		Assert.Equal(5, loaded.GetLovePoint(4));
	}
}
