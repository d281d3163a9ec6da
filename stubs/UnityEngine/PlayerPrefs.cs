// Stand-in for the Unity engine: PlayerPrefs kept in <persistentDataPath>/PlayerPrefs.txt, one "key<TAB>i|s<TAB>value" a line (escaped).
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class PlayerPrefs
	{
		private static string s_strPath = null;
		private static Dictionary<string, object> s_dicValues = new Dictionary<string, object>();

		// 저장 경로가 바뀌면 (테스트마다 새 폴더) 다시 읽는다
		private static Dictionary<string, object> Values
		{
			get
			{
				string strPath = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
				if (strPath != s_strPath)
				{
					s_strPath = strPath;
					s_dicValues = new Dictionary<string, object>();
					if (File.Exists(strPath))
					{
						foreach (string strLine in File.ReadAllLines(strPath, Encoding.UTF8))
						{
							string[] fields = strLine.Split('\t');
							if (fields.Length == 3)
								s_dicValues[Unescape(fields[0])] = fields[1] == "i" ? (object)int.Parse(fields[2]) : Unescape(fields[2]);
						}
					}
				}
				return s_dicValues;
			}
		}

		// EngineHost.Reset 용: 다음 사용 때 파일에서 다시 읽는다
		internal static void ResetCache()
		{
			s_strPath = null;
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			object value;
			return Values.TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			object value;
			return Values.TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = value;
			// Each set rewrites the whole file at once in this stub, while Unity keeps changes in
			// memory until Save or quit.
			Save();
		}

		public static void SetString(string key, string value)
		{
			Values[key] = value;
			Save();
		}

		public static void Save()
		{
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> pair in Values)
				sb.Append(Escape(pair.Key)).Append('\t').Append(pair.Value is int ? "i" : "s").Append('\t').Append(Escape(pair.Value.ToString())).Append('\n');
			Directory.CreateDirectory(Path.GetDirectoryName(s_strPath));
			File.WriteAllText(s_strPath, sb.ToString(), new UTF8Encoding(false));
		}

		private static string Escape(string a_str)
		{
			return a_str.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		private static string Unescape(string a_str)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < a_str.Length; i++)
			{
				char c = a_str[i];
				if (c == '\\' && i + 1 < a_str.Length)
				{
					c = a_str[++i];
					c = c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c;
				}
				sb.Append(c);
			}
			return sb.ToString();
		}
	}
}
