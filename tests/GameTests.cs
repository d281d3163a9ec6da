using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// J31-J44: the story player UIGame (prologue, hero scenes, choices, hints, endings)
public class GameTests
{
	private static DataManager.AppData App
	{
		get { return DataManager.shared().appData; }
	}

	// new game from the main view: the prologue starts with the name entry
	private static void ToPrologue()
	{
		Game.ToMain();
		Game.Do("tap UIMain.OnStartBtn");
		if (Game.Do("look").Contains("popups: UIPopupAlert"))
			Game.Do("tap UIPopupAlert.OnBtnOK");
		Game.WaitForScreen("NamePopup/NameBox");
	}

	// a hero's scene as the lobby's hero selection starts it (UISelectHero.StarGame) after the prologue
	private static void ToScene(int a_nHero, int a_nScene, int a_nLovePoint = 0)
	{
		Game.ToMain();
		SaveDataItem game = App.game;
		game.strPlayerName = "지우";
		foreach (HeroInfo hero in game.HeroInfos)
		{
			hero.nScene = a_nScene;
			hero.nLine = 1;
		}
		game.HeroInfos[a_nHero - 1].nLovePoint = a_nLovePoint;
		game.isReplay = false;
		game.nHeroIndex = a_nHero;
		game.SaveData(false);
		SuperView.current.PushGameView();
		Game.WaitForScreen("Dialog/DialogText");
	}

	// taps "next" until the screen shows the text
	private static string NextUntil(string a_strText)
	{
		for (int i = 0; i < 40; ++i)
		{
			string strScreen = Game.Do("look");
			if (strScreen.Contains(a_strText))
				return strScreen;
			Game.Do("tap UIGame.OnNextBtn");
			Game.Do("wait 0.1");
		}
		Assert.Fail("never shown: " + a_strText + "\n" + Game.Do("look"));
		return null;
	}

	[Fact]
	public void ProloguePlaysLinesWithNamesBackgroundsAndSoundsToTheLobby()
	{
		ToPrologue();
		Game.Do("type NameBox 지우");
		Game.Do("tap UIGame.SetName");

		string strScreen = NextUntil("나, 지우! 오늘부터 마법학교 1학년이야!");
		Assert.Contains("Dialog/NameText: \"지우\"", strScreen);
		Assert.NotNull(UIGame.current.BG.sprite);
		NextUntil("NameText: \"근우\"");
		Game.WaitForScreen("DialogText: \"신입생 대표가 입학식에 지각이라니. 배짱 한번 좋군.\"", 5f);
		Assert.Equal("bgm1", SoundManager.current.BGM.clip.name);
		Assert.Equal("vp1_05", SoundManager.current.Voice.clip.name);

		NextUntil("views: UISelectHero");
		Game.Do("tap UISelectHero.OnBackBtn");
		NextUntil("views: UILobby");
		Assert.All(App.game.HeroInfos, hero => Assert.Equal(2, hero.nScene));
		Assert.Equal("지우", App.game.strPlayerName);
	}
}
