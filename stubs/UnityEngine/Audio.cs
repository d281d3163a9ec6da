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

	public class AudioSource : Behaviour
	{
		private AudioClip m_clip = null;
		private bool m_bPlaying = false;
		private bool m_bPaused = false;
		private float m_fStartTime = 0f;
		private float m_fPausedAt = 0f;

		private float m_fVolume = 1f;

		public float volume { get { return m_fVolume; } set { m_fVolume = value; } }
		public bool loop { get; set; }

		public AudioClip clip
		{
			get { return m_clip; }
			set { m_clip = value; m_bPlaying = false; }
		}

		public bool isPlaying
		{
			get { return m_bPlaying && !m_bPaused && m_clip != null && (loop || Time.realtimeSinceStartup - m_fStartTime < m_clip.length); }
		}

		public void Play()
		{
			m_bPlaying = true;
			m_bPaused = false;
			m_fStartTime = Time.realtimeSinceStartup;
		}

		public void Stop()
		{
			m_bPlaying = false;
			m_bPaused = false;
		}

		public void Pause()
		{
			if (m_bPlaying && !m_bPaused)
			{
				m_bPaused = true;
				m_fPausedAt = Time.realtimeSinceStartup;
			}
		}

		public void UnPause()
		{
			if (m_bPaused)
			{
				m_bPaused = false;
				m_fStartTime += Time.realtimeSinceStartup - m_fPausedAt;
			}
		}
	}
}
