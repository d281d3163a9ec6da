// The start: the scene, then the player loop reading typed commands from standard input.
using System;
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		Scene.Build();
		EngineHost.Run(Console.In, Console.Out);
	}
}
