/*
 * Static helpers for network reachability, MD5 hex digests, a repeating-key XOR transform, a blank
 * sprite, a stored escape timestamp and one-off audio playback.
 */
using UnityEngine;
using System.Text;

/// <summary>
/// 공용 유틸리티
/// </summary>
public static class HUtil
{
	/// <summary>
	/// Only stored and returned here; callers decide which time base it uses.
	/// </summary>
	private static float m_fLastEscapedTime = 0f;

	public static bool IsConnectedInternet()
	{
		return Application.internetReachability != NetworkReachability.NotReachable;
	}

	// UTF-8 문자열의 MD5 (소문자 16진수)
	public static string MD5(string a_str)
	{
		// The 16-byte digest becomes 32 lowercase hex characters, two per byte.
		byte[] arrHash = System.Security.Cryptography.MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(a_str));
		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < arrHash.Length; i++)
		{
			sb.Append(arrHash[i].ToString("x2"));
		}
		return sb.ToString();
	}

	// 키 바이트와 XOR (같은 변환으로 암호화/복호화)
	public static byte[] DecryptBytes(byte[] a_bytes, string a_strKey)
	{
		byte[] arrKey = Encoding.UTF8.GetBytes(a_strKey);
		byte[] arrResult = new byte[a_bytes.Length];
		for (int i = 0; i < a_bytes.Length; i++)
		{
			// The key repeats: with a 3-byte key, data index 3 uses key index 0 (3 % 3); applying
			// the same key twice restores the input.
			arrResult[i] = (byte)(a_bytes[i] ^ arrKey[i % arrKey.Length]);
		}
		return arrResult;
	}

	public static Sprite GetEmptySprite()
	{
		// Each call creates a new 1x1 texture and sprite with a centred pivot.
		Texture2D texture = new Texture2D(1, 1, TextureFormat.RGBA32, false);
		return Sprite.Create(texture, new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
	}

	public static float GetLastEscapedTime()
	{
		return m_fLastEscapedTime;
	}

	public static void SetLastEscapedTime(float a_fTime)
	{
		m_fLastEscapedTime = a_fTime;
	}

	// 임시 AudioSource로 한번 재생하고 클립 길이 후 제거
	public static void PlayClipAtPoint(AudioClip a_clip, Vector3 a_vtPos, float a_fVolume)
	{
		if (a_clip == null)
		{
			return;
		}
		GameObject obj = new GameObject();
		obj.name = "One shot audio";
		obj.transform.position = a_vtPos;
		AudioSource source = (AudioSource)obj.AddComponent(typeof(AudioSource));
		source.clip = a_clip;
		source.volume = a_fVolume;
		source.Play();
		// The delayed Destroy removes the temporary object once the clip's length in seconds has
		// passed.
		Object.Destroy(obj, a_clip.length);
	}
}
