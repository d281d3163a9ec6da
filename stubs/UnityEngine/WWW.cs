// Stand-in for the Unity engine: WWW / WWWForm over one shared HttpClient (so http_proxy / NO_PROXY apply), file:// URLs, the bundle cache.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		private static HttpClient s_client = null;
		private static readonly object s_lock = new object();

		private volatile bool m_bDone = false;
		private byte[] m_bytes = new byte[0];
		private string m_strError = null;
		private Texture2D m_texture = null;
		private AssetBundle m_assetBundle = null;

		/// <summary>
		/// This is kept but not read by any fetch in this stub, so it has no effect, while in Unity
		/// it sets the priority of the request's background work.
		/// </summary>
		public ThreadPriority threadPriority { get; set; }

		public WWW(string url) : this(url, null, null)
		{
		}

		public WWW(string url, WWWForm form) : this(url, form, null)
		{
		}

		// 요청은 작업 스레드에서, 결과는 메인 스레드에서 읽는다
		private WWW(string a_strUrl, WWWForm a_form, string a_strCachePath)
		{
			byte[] data = a_form != null ? a_form.data : null;
			Dictionary<string, string> dicHeaders = a_form != null ? a_form.headers : null;
			Task.Run(() => Fetch(a_strUrl, data, dicHeaders, a_strCachePath));
		}

		private void Fetch(string a_strUrl, byte[] a_data, Dictionary<string, string> a_dicHeaders, string a_strCachePath)
		{
			try
			{
				if (a_strCachePath != null && File.Exists(a_strCachePath))
					m_bytes = File.ReadAllBytes(a_strCachePath);
				else if (a_strUrl.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
					m_bytes = File.ReadAllBytes(FilePath(a_strUrl));
				else
				{
					HttpRequestMessage request = new HttpRequestMessage(a_data != null ? HttpMethod.Post : HttpMethod.Get, a_strUrl);
					if (a_data != null)
					{
						request.Content = new ByteArrayContent(a_data);
						foreach (KeyValuePair<string, string> pair in a_dicHeaders)
							request.Content.Headers.TryAddWithoutValidation(pair.Key, pair.Value);
					}
					using (HttpResponseMessage response = Client.Send(request))
					{
						m_bytes = response.Content.ReadAsByteArrayAsync().Result;
						if (!response.IsSuccessStatusCode)
							m_strError = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
					if (m_strError == null && a_strCachePath != null)
					{
						Directory.CreateDirectory(Path.GetDirectoryName(a_strCachePath));
						File.WriteAllBytes(a_strCachePath, m_bytes);
					}
				}
			}
			catch (Exception e)
			{
				m_strError = e.GetBaseException().Message;
			}
			m_bDone = true;
		}

		// 첫 요청 때 만든다: 그때의 http_proxy 설정을 쓴다
		private static HttpClient Client
		{
			get
			{
				lock (s_lock)
				{
					if (s_client == null)
						s_client = new HttpClient();
					return s_client;
				}
			}
		}

		// file:///a/b, file:////a/b, file://a/b -> /a/b
		internal static string FilePath(string a_strUrl)
		{
			string strPath = a_strUrl.Substring("file://".Length);
			while (strPath.StartsWith("//"))
				strPath = strPath.Substring(1);
			return strPath.StartsWith("/") ? strPath : "/" + strPath;
		}

		public override bool keepWaiting { get { return !m_bDone; } }

		public bool isDone { get { return m_bDone; } }

		/// <summary>
		/// This is only ever 0 or 1 in this stub, since the request finishes in one step, while
		/// Unity reports partial download progress.
		/// </summary>
		public float progress { get { return m_bDone ? 1f : 0f; } }

		public string error { get { return m_bDone ? m_strError : null; } }

		public byte[] bytes { get { return m_bytes; } }

		public string text { get { return m_bDone ? Resources.DecodeText(m_bytes) : string.Empty; } }

		public Texture2D texture
		{
			get
			{
				if (m_texture == null && m_bDone)
				{
					Texture2D texture = new Texture2D(2, 2, TextureFormat.RGBA32, false);
					if (texture.LoadImage(m_bytes))
						m_texture = texture;
				}
				return m_texture;
			}
		}

		public AudioClip audioClip { get { return GetAudioClip(true, false, AudioType.UNKNOWN); } }

		public AudioClip GetAudioClip(bool threeD, bool stream, AudioType audioType)
		{
			// All three arguments are ignored in this stub, and every call wraps the raw bytes in
			// a new clip, while Unity uses them to choose how the clip is decoded.
			return new AudioClip(string.Empty, m_bytes);
		}

		public AssetBundle assetBundle
		{
			get
			{
				if (m_assetBundle == null && m_bDone && m_strError == null)
					m_assetBundle = AssetBundle.FromBytes(m_bytes);
				return m_assetBundle;
			}
		}

		/// <summary>
		/// This does nothing in this stub, so a running request keeps going, while Unity's Dispose
		/// aborts it and frees its resources.
		/// </summary>
		public void Dispose()
		{
		}

		// 캐시: <persistentDataPath>/.UnityCache/<번들 이름>_<hash> (엔진처럼 URL의 파일 이름으로: 서버 주소가 바뀌어도 그대로)
		internal static string CachePath(string a_strUrl, Hash128 a_hash)
		{
			string strName = a_strUrl.Split('?')[0];
			return Path.Combine(Application.persistentDataPath, ".UnityCache", strName.Substring(strName.LastIndexOf('/') + 1) + "_" + a_hash);
		}

		public static WWW LoadFromCacheOrDownload(string url, Hash128 hash)
		{
			return new WWW(url, null, CachePath(url, hash));
		}
	}

	public class WWWForm
	{
		private List<string> m_ltNames = new List<string>();
		private List<byte[]> m_ltValues = new List<byte[]>();
		private List<string> m_ltFileNames = new List<string>();
		private List<string> m_ltMimeTypes = new List<string>();
		private bool m_bMultipart = false;
		private string m_strBoundary = "----UnityForm" + Guid.NewGuid().ToString("N");

		public void AddField(string fieldName, string value)
		{
			Add(fieldName, Encoding.UTF8.GetBytes(value ?? string.Empty), null, null);
		}

		public void AddField(string fieldName, int i)
		{
			AddField(fieldName, i.ToString());
		}

		public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
		{
			m_bMultipart = true;
			Add(fieldName, contents, fileName ?? "file.dat", mimeType ?? "application/octet-stream");
		}

		private void Add(string a_strName, byte[] a_value, string a_strFileName, string a_strMimeType)
		{
			m_ltNames.Add(a_strName);
			m_ltValues.Add(a_value);
			m_ltFileNames.Add(a_strFileName);
			m_ltMimeTypes.Add(a_strMimeType);
		}

		public Dictionary<string, string> headers
		{
			get
			{
				Dictionary<string, string> dic = new Dictionary<string, string>();
				dic["Content-Type"] = m_bMultipart ? "multipart/form-data; boundary=\"" + m_strBoundary + "\"" : "application/x-www-form-urlencoded";
				return dic;
			}
		}

		// urlencoded, 바이너리가 있으면 multipart
		public byte[] data
		{
			get
			{
				MemoryStream stream = new MemoryStream();
				for (int i = 0; i < m_ltNames.Count; i++)
				{
					string strHead;
					if (!m_bMultipart)
						strHead = (i > 0 ? "&" : "") + Uri.EscapeDataString(m_ltNames[i]) + "=" + Uri.EscapeDataString(Encoding.UTF8.GetString(m_ltValues[i]));
					else if (m_ltFileNames[i] == null)
						strHead = "--" + m_strBoundary + "\r\nContent-Disposition: form-data; name=\"" + m_ltNames[i] + "\"\r\n\r\n";
					else
						strHead = "--" + m_strBoundary + "\r\nContent-Disposition: form-data; name=\"" + m_ltNames[i] + "\"; filename=\"" + m_ltFileNames[i] + "\"\r\nContent-Type: " + m_ltMimeTypes[i] + "\r\n\r\n";
					byte[] head = Encoding.UTF8.GetBytes(strHead);
					stream.Write(head, 0, head.Length);
					if (m_bMultipart)
					{
						stream.Write(m_ltValues[i], 0, m_ltValues[i].Length);
						stream.Write(Encoding.ASCII.GetBytes("\r\n"), 0, 2);
					}
				}
				if (m_bMultipart)
				{
					byte[] tail = Encoding.ASCII.GetBytes("--" + m_strBoundary + "--\r\n");
					stream.Write(tail, 0, tail.Length);
				}
				return stream.ToArray();
			}
		}
	}

	public static class Caching
	{
		public static bool IsVersionCached(string url, Hash128 hash)
		{
			return File.Exists(WWW.CachePath(url, hash));
		}
	}

	public struct Hash128
	{
		private string m_strHex;

		public static Hash128 Parse(string hashString)
		{
			Hash128 hash;
			string strHex = (hashString ?? string.Empty).Trim().ToLowerInvariant();
			hash.m_strHex = strHex.Length > 32 ? strHex.Substring(0, 32) : strHex.PadRight(32, '0');
			return hash;
		}

		public override string ToString()
		{
			return m_strHex ?? new string('0', 32);
		}

		public override bool Equals(object obj)
		{
			return obj is Hash128 && ((Hash128)obj).ToString() == ToString();
		}

		public override int GetHashCode()
		{
			return ToString().GetHashCode();
		}

		public static bool operator ==(Hash128 a, Hash128 b)
		{
			return a.Equals(b);
		}

		public static bool operator !=(Hash128 a, Hash128 b)
		{
			return !a.Equals(b);
		}
	}
}
