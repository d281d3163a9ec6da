/*
 * Collects form fields and file attachments for one HTTP POST, and keeps beside the WWWForm a
 * readable k=v&... summary for logging, in which files appear as their bracketed names.
 * RequestPost is a coroutine, so the caller must run it with StartCoroutine; the callback gets the
 * WWW once it finishes, whether it succeeded or not.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// HTTP POST 요청 (폼 필드와 파일)
/// </summary>
public class HURLRequest
{
	public delegate void CallbackFunc(WWW a_www);

	private string m_strURL = string.Empty;
	private WWWForm m_form = new WWWForm();
	private string m_strArguments = string.Empty;

	public HURLRequest(string a_strURL)
	{
		m_strURL = a_strURL;
	}

	public void AddArgument(string a_strKey, string a_strValue)
	{
		m_form.AddField(a_strKey, a_strValue);
		m_strArguments += (m_strArguments.Length > 0 ? "&" : "") + a_strKey + "=" + a_strValue;
	}

	public void AddArgument(string a_strKey, int a_nValue)
	{
		AddArgument(a_strKey, HString.ToItoa(a_nValue));
	}

	public void AddFile(string a_strKey, string a_strFileName, byte[] a_bytes)
	{
		m_form.AddBinaryData(a_strKey, a_bytes, a_strFileName);
		m_strArguments += (m_strArguments.Length > 0 ? "&" : "") + a_strKey + "=[" + a_strFileName + "]";
	}

	// 로그용 인자 문자열 (k=v&...)
	public string ToArgumentsString()
	{
		return m_strArguments;
	}

	// 폼을 POST 하고 응답(네트워크 오류도 www.error 로)을 콜백으로 넘김
	public IEnumerator RequestPost(CallbackFunc a_cb)
	{
		WWW www = new WWW(m_strURL, m_form);
		yield return www;

		if (a_cb != null)
		{
			a_cb(www);
		}
	}
}
