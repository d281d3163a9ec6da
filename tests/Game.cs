// Test helper: the stand-in server in this process, and for each test a fresh game built by the start,
// driven by the player's typed commands.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Game
{
	public static readonly GameServer.Server Server;
	private static readonly Dictionary<FieldInfo, object> s_dicStatics = new Dictionary<FieldInfo, object>();

	static Game()
	{
		Server = GameServer.Server.Start(0, GameServer.Server.DefaultContentDir());
		string strProxy = "http://127.0.0.1:" + Server.Port;
		Environment.SetEnvironmentVariable("http_proxy", strProxy);
		Environment.SetEnvironmentVariable("no_proxy", "127.0.0.1,localhost");
		foreach (Type type in typeof(AppManager).Assembly.GetTypes())
		{
			if (type.ContainsGenericParameters)
				continue;
			RuntimeHelpers.RunClassConstructor(type.TypeHandle);
			foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (!field.IsLiteral && !field.IsInitOnly)
					s_dicStatics[field] = field.GetValue(null);
			}
		}
	}

	// a fresh game, as ./run starts it; a_strDataDir keeps the device's data of an earlier run
	public static string Start(string a_strDataDir = null)
	{
		EngineHost.Reset();
		// the game's static state as a fresh process has it
		foreach (KeyValuePair<FieldInfo, object> pair in s_dicStatics)
		{
			pair.Key.SetValue(null, pair.Value);
			if (pair.Value is IList)
				((IList)pair.Value).Clear();
			if (pair.Value is IDictionary)
				((IDictionary)pair.Value).Clear();
		}
		if (a_strDataDir == null)
			a_strDataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(a_strDataDir);
		EngineHost.PersistentDataPath = a_strDataDir;
		Scene.Build();
		return a_strDataDir;
	}

	public static string Do(string a_strCommand)
	{
		return EngineHost.Execute(a_strCommand);
	}

	// runs frames until the condition holds; fails the test after a_fSeconds
	public static void WaitFor(Func<bool> a_cond, float a_fSeconds = 20f)
	{
		DateTime end = DateTime.Now.AddSeconds(a_fSeconds);
		while (!a_cond())
		{
			Assert.True(DateTime.Now < end, "timed out; screen:\n" + Do("look"));
			EngineHost.Wait(0.1f);
		}
	}

	public static void WaitForScreen(string a_strText, float a_fSeconds = 20f)
	{
		WaitFor(() => Do("look").Contains(a_strText), a_fSeconds);
	}

	// guest login from a fresh install to the main view (downloading the bundles on the way)
	public static void ToMain()
	{
		Start();
		WaitFor(() => UILogin.current != null);
		Do("wait 3");
		Do("tap UILogin.OnBtnLoginGuest");
		WaitForScreen("popups: UIPopupAlert");
		Do("tap UIPopupAlert.OnBtnOK");
		WaitFor(() => UIMain.current != null || UIPopupDownloadShown());
		if (UIPopupDownloadShown())
		{
			Do("tap UIPopupDownload.OnBtnOK");
			WaitForScreen("popups: UIPopupAlert", 60f);
			Do("tap UIPopupAlert.OnBtnOK");
		}
		WaitForScreen("m_textGold");
		if (Do("look").Contains("popups: UIFADManager"))
			Do("tap UIFADManager.OnBtnClose");
	}

	private static bool UIPopupDownloadShown()
	{
		return Do("look").Contains("UIPopupDownload");
	}
}
