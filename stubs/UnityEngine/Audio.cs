// Stand-in for the Unity engine: audio without a device; a clip "plays" for its length (from the WAV header).
using System;
using System.Text;

namespace UnityEngine
{
	public enum AudioType
	{
		UNKNOWN = 0,
		MPEG = 13,
		OGGVORBIS = 14,
		WAV = 20,
	}

	public class AudioClip : Object
	{
		private float m_fLength = 0f;

		// WAV: fmt 의 byteRate 와 data 크기로 길이를 구한다 (그 밖의 형식은 0)
		internal AudioClip(string a_strName, byte[] a_bytes)
		{
			name = a_strName;
			if (a_bytes == null || a_bytes.Length < 12 || Encoding.ASCII.GetString(a_bytes, 0, 4) != "RIFF" || Encoding.ASCII.GetString(a_bytes, 8, 4) != "WAVE")
				return;
			int nByteRate = 0;
			for (int i = 12; i + 8 <= a_bytes.Length; i += 8 + ((BitConverter.ToInt32(a_bytes, i + 4) + 1) & ~1))
			{
				string strChunk = Encoding.ASCII.GetString(a_bytes, i, 4);
				if (strChunk == "fmt " && i + 16 <= a_bytes.Length)
					nByteRate = BitConverter.ToInt32(a_bytes, i + 16);
				else if (strChunk == "data" && nByteRate > 0)
				{
					m_fLength = (float)Math.Min(BitConverter.ToInt32(a_bytes, i + 4), a_bytes.Length - i - 8) / nByteRate;
					break;
				}
			}
		}

		public float length { get { return m_fLength; } }
	}

	// 장치가 없다: 재생, 멈춤은 아무것도 하지 않는다 (끝나는 때는 부르는 쪽이 clip.length 로 잰다)
	public class AudioSource : Behaviour
	{
		private float m_fVolume = 1f;

		public float volume { get { return m_fVolume; } set { m_fVolume = value; } }
		public AudioClip clip { get; set; }

		public void Play()
		{
		}

		public void Stop()
		{
		}

		public void Pause()
		{
		}

		public void UnPause()
		{
		}
	}
}
