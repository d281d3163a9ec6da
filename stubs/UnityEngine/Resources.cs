// Stand-in for the Unity engine: Resources.Load reads files under the resources folder; TextAsset.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		private byte[] m_bytes;

		internal TextAsset(string a_strName, byte[] a_bytes)
		{
			name = a_strName;
			m_bytes = a_bytes;
		}

		public byte[] bytes { get { return m_bytes; } }

		public string text { get { return Resources.DecodeText(m_bytes); } }
	}

	public sealed class Resources
	{
		private static string s_strRoot = null;

		// GAME_RESOURCES_DIR, 없으면 현재 폴더 / 실행 폴더에서 위로 올라가며 src/Assets/Resources 를 찾는다
		internal static string Root
		{
			get
			{
				if (s_strRoot == null)
				{
					s_strRoot = Environment.GetEnvironmentVariable("GAME_RESOURCES_DIR");
					if (string.IsNullOrEmpty(s_strRoot))
						s_strRoot = FindUp(Directory.GetCurrentDirectory()) ?? FindUp(AppContext.BaseDirectory) ?? string.Empty;
				}
				return s_strRoot;
			}
		}

		private static string FindUp(string a_strDir)
		{
			for (DirectoryInfo dir = new DirectoryInfo(a_strDir); dir != null; dir = dir.Parent)
			{
				string strPath = Path.Combine(dir.FullName, "src", "Assets", "Resources");
				if (Directory.Exists(strPath))
					return strPath;
			}
			return null;
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			string strPath = Path.Combine(Root, path);
			string strDir = Path.GetDirectoryName(strPath);
			if (!Directory.Exists(strDir))
				return null;
			foreach (string strFile in Directory.GetFiles(strDir, Path.GetFileName(strPath) + ".*"))
			{
				// Each call reads the file and builds a new object here, while Unity returns the
				// same asset instance for repeated loads of one path.
				Object asset = MakeAsset(Path.GetFileNameWithoutExtension(strFile), Path.GetExtension(strFile), File.ReadAllBytes(strFile), systemTypeInstance);
				if (asset != null)
					return asset;
			}
			return null;
		}

		/// <summary>
		/// This does nothing in this stub, while Unity unloads assets that nothing references.
		/// </summary>
		public static void UnloadUnusedAssets()
		{
		}

		// 확장자와 요청 타입으로 에셋을 만든다 (Resources, AssetBundle 공용)
		internal static Object MakeAsset(string a_strName, string a_strExt, byte[] a_bytes, Type a_type)
		{
			Object asset = null;
			switch (a_strExt.ToLowerInvariant())
			{
				case ".txt": case ".xml": case ".bytes": case ".json": case ".sql":
					asset = new TextAsset(a_strName, a_bytes);
					break;
				case ".wav": case ".mp3":
					asset = new AudioClip(a_strName, a_bytes);
					break;
				case ".png": case ".jpg": case ".jpeg":
					Texture2D texture = new Texture2D(a_strName, a_bytes);
					asset = a_type == typeof(Sprite) ? Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f)) : (Object)texture;
					asset.name = a_strName;
					break;
			}
			return asset != null && a_type.IsInstanceOfType(asset) ? asset : null;
		}

		internal static string DecodeText(byte[] a_bytes)
		{
			if (a_bytes == null)
				return string.Empty;
			int nStart = a_bytes.Length >= 3 && a_bytes[0] == 0xEF && a_bytes[1] == 0xBB && a_bytes[2] == 0xBF ? 3 : 0;
			return Encoding.UTF8.GetString(a_bytes, nStart, a_bytes.Length - nStart);
		}
	}
}
