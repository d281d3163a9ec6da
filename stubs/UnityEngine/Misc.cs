// Stand-in for the Unity engine: Time, Input, Screen, Application, Debug, Handheld, SystemInfo, attributes and enums.
using System;
using System.IO;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}

	public enum ThreadPriority
	{
		BelowNormal = 1
	}

	public static class Time
	{
		internal static float s_fTime;
		internal static float s_fDeltaTime;
		internal static System.Diagnostics.Stopwatch s_watch = System.Diagnostics.Stopwatch.StartNew();

		public static float deltaTime { get { return s_fDeltaTime; } }
		public static float realtimeSinceStartup { get { return (float)s_watch.Elapsed.TotalSeconds; } }
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float maximumDeltaTime { get; set; } = 0.3333333f;
	}

	public enum KeyCode
	{
		Escape = 27
	}

	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	// 입력은 입력한 명령(key escape, touch)으로만 들어온다; 터치는 마우스 왼쪽 버튼으로 온다
	public static class Input
	{
		internal static bool s_bEscapeDown;
		internal static bool s_bMouseDown;
		internal static bool s_bMouseUp;
		internal static Vector3 s_vtMousePosition;

		public static bool multiTouchEnabled { get; set; }
		public static int touchCount { get { return 0; } }
		public static Vector3 mousePosition { get { return s_vtMousePosition; } }

		public static bool GetKeyDown(KeyCode key)
		{
			return key == KeyCode.Escape && s_bEscapeDown;
		}

		public static bool GetMouseButton(int button)
		{
			return button == 0 && s_bMouseDown;
		}

		public static bool GetMouseButtonDown(int button)
		{
			// GetMouseButtonDown reads the same held flag as GetMouseButton in this stub, while
			// Unity's is true only in the frame the press began.
			return button == 0 && s_bMouseDown;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button == 0 && s_bMouseUp;
		}

		public static Touch GetTouch(int index)
		{
			throw new ArgumentException("Index out of bounds.");
		}
	}

	public sealed class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		static int s_nWidth = 450;
		static int s_nHeight = 800;

		public static int width { get { return s_nWidth; } }
		public static int height { get { return s_nHeight; } }
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

		/// <summary>
		/// The fullscreen argument is ignored in this stub, while Unity applies it.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen)
		{
			s_nWidth = width;
			s_nHeight = height;
		}
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaLocalAreaNetwork = 2
	}

	public static class Application
	{
		public static string persistentDataPath
		{
			get
			{
				Directory.CreateDirectory(EngineHost.PersistentDataPath);
				return EngineHost.PersistentDataPath;
			}
		}

		public static NetworkReachability internetReachability
		{
			// This stub always reports a local-area connection, unlike Unity, which reflects the
			// device's current network state.
			get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
		}

		public static void OpenURL(string url)
		{
			EngineHost.Print("OpenURL " + url);
		}

		public static void Quit()
		{
			EngineHost.IsQuit = true;
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.Error.WriteLine(message);
		}

	}

	public static class Handheld
	{
		public static void Vibrate()
		{
			EngineHost.Print("Vibrate");
		}
	}

	public static class SystemInfo
	{
		public static string deviceModel { get { return "Linux console"; } }
		public static string operatingSystem { get { return "Linux " + Environment.OSVersion.Version; } }

		public static string deviceUniqueIdentifier
		{
			get
			{
				byte[] arrHash = System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName));
				return Convert.ToHexString(arrHash).ToLowerInvariant();
			}
		}
	}
}
