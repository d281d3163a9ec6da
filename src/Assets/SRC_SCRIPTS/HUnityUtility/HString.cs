/*
 * Wraps a string and offers static helpers that pull tag contents out of simple XML-like text,
 * parse and format numbers in the invariant culture, and validate player names. Instance methods
 * forward to the statics with the wrapped text. The parsers return new HString objects, so calls
 * chain, as in ParsingXml("a").ParsingXml("b").ToAtoi(). FindNode does the tag matching with plain
 * substring search: content runs from just after <tag> to the first </tag> that follows it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

/// <summary>
/// 문자열 클래스 (태그 파싱, 숫자 변환)
/// </summary>
public class HString
{
	// 플레이어 이름 최대 길이
	public const int MAX_NAME_LENGTH = 8;

	private string m_str = string.Empty;

	public HString(string a_str)
	{
		// Null becomes empty so every instance method can use m_str without checks.
		m_str = a_str ?? string.Empty;
	}

	public override string ToString()
	{
		return m_str;
	}

	#region instance

	public HString ParsingXml(string a_strTag, int a_nStart = 0, int a_nEnd = -1, string a_strDefault = "")
	{
		return ParsingXml(m_str, a_strTag, a_nStart, a_nEnd, a_strDefault);
	}

	public List<HString> ParsingXmlAllNodes(string a_strTag, int a_nStart = 0, int a_nEnd = -1)
	{
		return ParsingXmlAllNodes(m_str, a_strTag, a_nStart, a_nEnd);
	}

	public int Find(string a_strFind, int a_nStart, bool a_bCaseSensitive)
	{
		return m_str.IndexOf(a_strFind, a_nStart, a_bCaseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase);
	}

	public int ToAtoi(int a_nDefault = 0)
	{
		return ToAtoi(m_str, a_nDefault);
	}

	public float ToAtof(float a_fDefault = 0f)
	{
		return ToAtof(m_str, a_fDefault);
	}

	public long ToAtol(long a_lDefault = 0)
	{
		return ToAtol(m_str, a_lDefault);
	}

	#endregion

	#region static

	/// <summary>
	/// [a_nStart, a_nEnd) 범위에서 첫번째 &lt;tag&gt;...&lt;/tag&gt; 의 내용을 반환합니다. (a_nEnd &lt;= 0 이면 문자열 끝까지, 태그가 없으면 기본값)
	/// </summary>
	public static HString ParsingXml(string a_strData, string a_strTag, int a_nStart = 0, int a_nEnd = -1, string a_strDefault = "")
	{
		int nEnd = 0;
		// Example: data "<a>12</a>" with tag "a" gives nPos 3 and nEnd 5, so the content is "12".
		int nPos = FindNode(a_strData, a_strTag, a_nStart, a_nEnd, out nEnd);
		if (nPos < 0)
		{
			return new HString(a_strDefault);
		}
		return new HString(a_strData.Substring(nPos, nEnd - nPos));
	}

	/// <summary>
	/// [a_nStart, a_nEnd) 범위의 모든 &lt;tag&gt;...&lt;/tag&gt; 내용을 순서대로 반환합니다.
	/// </summary>
	public static List<HString> ParsingXmlAllNodes(string a_strData, string a_strTag, int a_nStart = 0, int a_nEnd = -1)
	{
		List<HString> ltNodes = new List<HString>();
		int nEnd = 0;
		int nPos = FindNode(a_strData, a_strTag, a_nStart, a_nEnd, out nEnd);
		while (nPos >= 0)
		{
			ltNodes.Add(new HString(a_strData.Substring(nPos, nEnd - nPos)));
			// nEnd is where "</tag>" begins and that tag is the tag length plus 3 characters long,
			// so the next search starts just past it; "<a>1</a><a>2</a>" yields "1" then "2".
			nPos = FindNode(a_strData, a_strTag, nEnd + a_strTag.Length + 3, a_nEnd, out nEnd);
		}
		return ltNodes;
	}

	// 내용의 시작 위치를 반환하고 a_nContentEnd 에 닫는 태그의 위치를 넣습니다. (없으면 -1)
	private static int FindNode(string a_strData, string a_strTag, int a_nStart, int a_nEnd, out int a_nContentEnd)
	{
		a_nContentEnd = -1;
		if (a_strData == null || a_strTag == null)
		{
			return -1;
		}

		// An a_nEnd of zero or less, or one beyond the data, means the whole string; the bound is
		// exclusive.
		int nEnd = (a_nEnd <= 0 || a_nEnd > a_strData.Length) ? a_strData.Length : a_nEnd;
		int nStart = Math.Max(a_nStart, 0);
		string strOpen = "<" + a_strTag + ">";
		string strClose = "</" + a_strTag + ">";
		// This also keeps the IndexOf count non-negative when the start is at or past the end.
		if (nStart + strOpen.Length > nEnd)
		{
			return -1;
		}

		int nPos = a_strData.IndexOf(strOpen, nStart, nEnd - nStart, StringComparison.Ordinal);
		if (nPos < 0)
		{
			return -1;
		}
		nPos += strOpen.Length;

		// The close tag must lie wholly before nEnd; an open tag with no close tag in range counts
		// as not found.
		a_nContentEnd = a_strData.IndexOf(strClose, nPos, nEnd - nPos, StringComparison.Ordinal);
		return a_nContentEnd < 0 ? -1 : nPos;
	}

	public static int ToAtoi(string a_str, int a_nDefault = 0)
	{
		int nValue;
		// Trims the text and parses it in the invariant culture, so " 42 " gives 42, while "4.2",
		// an overflowing value or null gives the default.
		if (a_str == null || !int.TryParse(a_str.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out nValue))
		{
			return a_nDefault;
		}
		return nValue;
	}

	public static float ToAtof(string a_str, float a_fDefault = 0f)
	{
		float fValue;
		// NumberStyles.Float accepts a decimal point and an exponent but no group separators:
		// "1.5e2" gives 150, and "1,000" gives the default.
		if (a_str == null || !float.TryParse(a_str.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out fValue))
		{
			return a_fDefault;
		}
		return fValue;
	}

	public static long ToAtol(string a_str, long a_lDefault = 0)
	{
		long lValue;
		if (a_str == null || !long.TryParse(a_str.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out lValue))
		{
			return a_lDefault;
		}
		return lValue;
	}

	public static string ToItoa(int a_nValue)
	{
		return a_nValue.ToString(CultureInfo.InvariantCulture);
	}

	// 1234567 => "1,234,567"
	public static string ToMoneyString(int a_nValue)
	{
		// The invariant culture groups with commas and negatives keep their sign, so -1500 becomes
		// "-1,500".
		return a_nValue.ToString("#,0", CultureInfo.InvariantCulture);
	}

	// 플레이어 이름: 한글/영문/숫자만, 1 ~ MAX_NAME_LENGTH 글자
	public static bool IsNameString(string a_str)
	{
		// \z anchors at the very end, so a trailing newline fails where $ would allow it; the
		// Korean range covers precomposed syllables only.
		return a_str != null && Regex.IsMatch(a_str, "^[가-힣a-zA-Z0-9]{1," + MAX_NAME_LENGTH + "}\\z");
	}

	#endregion
}
