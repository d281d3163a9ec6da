// Stand-in for the Unity engine: an AssetBundle is a zip archive; assets by short name (file name without folder and extension).
// The manifest bundle holds the entry "AssetBundleManifest.txt": one "<bundleName> <32-hex hash>" a line.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		private List<string> m_ltNames = new List<string>();
		private List<string> m_ltExts = new List<string>();
		private List<byte[]> m_ltBytes = new List<byte[]>();

		// zip 이 아니면 null
		internal static AssetBundle FromBytes(byte[] a_bytes)
		{
			try
			{
				AssetBundle bundle = new AssetBundle();
				using (ZipArchive zip = new ZipArchive(new MemoryStream(a_bytes), ZipArchiveMode.Read))
				{
					foreach (ZipArchiveEntry entry in zip.Entries)
					{
						if (entry.Name.Length == 0)
							continue;
						MemoryStream stream = new MemoryStream();
						using (Stream input = entry.Open())
							input.CopyTo(stream);
						bundle.m_ltNames.Add(Path.GetFileNameWithoutExtension(entry.Name));
						bundle.m_ltExts.Add(Path.GetExtension(entry.Name));
						bundle.m_ltBytes.Add(stream.ToArray());
					}
				}
				return bundle;
			}
			catch (InvalidDataException)
			{
				return null;
			}
		}

		public bool Contains(string name)
		{
			return m_ltNames.FindIndex(s => string.Equals(s, name, StringComparison.OrdinalIgnoreCase)) >= 0;
		}

		public Object LoadAsset(string name, Type type)
		{
			for (int i = 0; i < m_ltNames.Count; i++)
			{
				if (!string.Equals(m_ltNames[i], name, StringComparison.OrdinalIgnoreCase))
					continue;
				Object asset = type == typeof(AssetBundleManifest) ? new AssetBundleManifest(Resources.DecodeText(m_ltBytes[i])) : Resources.MakeAsset(m_ltNames[i], m_ltExts[i], m_ltBytes[i], type);
				if (asset != null)
					return asset;
			}
			return null;
		}

		public T LoadAsset<T>(string name) where T : Object
		{
			return (T)LoadAsset(name, typeof(T));
		}

		/// <summary>
		/// The asset is loaded synchronously before the request is made, so the request is already
		/// done when it is returned; Unity loads it in the background over later frames.
		/// </summary>
		public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object
		{
			return new AssetBundleRequest(LoadAsset(name, typeof(T)));
		}
	}

	// 바로 끝나는 비동기 로드
	public class AssetBundleRequest : AsyncOperation
	{
		private Object m_asset;

		internal AssetBundleRequest(Object a_asset)
		{
			m_asset = a_asset;
		}

		public Object asset { get { return m_asset; } }
	}

	public class AssetBundleManifest : Object
	{
		private List<string> m_ltNames = new List<string>();
		private List<Hash128> m_ltHashes = new List<Hash128>();

		internal AssetBundleManifest(string a_strText)
		{
			name = "AssetBundleManifest";
			foreach (string strLine in a_strText.Split('\n'))
			{
				string[] fields = strLine.Trim().Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
				if (fields.Length < 2)
					continue;
				m_ltNames.Add(fields[0]);
				m_ltHashes.Add(Hash128.Parse(fields[1]));
			}
		}

		public string[] GetAllAssetBundles()
		{
			return m_ltNames.ToArray();
		}

		public Hash128 GetAssetBundleHash(string assetBundleName)
		{
			int nIndex = m_ltNames.IndexOf(assetBundleName);
			return nIndex >= 0 ? m_ltHashes[nIndex] : new Hash128();
		}
	}
}
