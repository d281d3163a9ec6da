/*
 * Plays background music, voice and effect clips on three AudioSources assigned in the scene,
 * taking each channel's volume from the shared option data at play time. Named helpers load clips
 * from Resources/Sounds and route them to a channel. Play can schedule a callback through a
 * coroutine that waits for the clip length plus a delay. current points at the last instance to
 * wake.
 */
using UnityEngine;
using System.Collections;

public class SoundManager : MonoBehaviour
{
	public static bool DEBUG_MODE = false;
	/// <summary>
	/// Set in Awake and cleared in OnDestroy only if it still refers to this instance, so an older
	/// instance does not unset a newer one.
	/// </summary>
	public static SoundManager current = null;

	public delegate void CallbackFunc(object a_objArg);

	public AudioSource BGM;
	public AudioSource Voice;
	public AudioSource Effect;

	private DataManager.AppData m_appData;

	void Awake()
	{
		m_appData = DataManager.shared().appData;

		current = this;
	}

	void OnDestroy()
	{
		if (current == this)
		{
			current = null;
		}
	}

	public void PlayBGM(AudioClip a_clip, CallbackFunc a_cb = null, float a_fDelay = 0f, object a_objArg = null)
	{
		// Volume is read on every call, so option changes apply from the next play.
		Play(BGM, m_appData.option.BGMVolume, a_clip, a_cb, a_fDelay, a_objArg);
	}

	public void PlayEffect(AudioClip a_clip, CallbackFunc a_cb = null, float a_fDelay = 0f, object a_objArg = null)
	{
		Play(Effect, m_appData.option.EffectVolume, a_clip, a_cb, a_fDelay, a_objArg);
	}

	public void PlayVoice(AudioClip a_clip, CallbackFunc a_cb = null, float a_fDelay = 0f, object a_objArg = null)
	{
		Play(Voice, m_appData.option.VoiceVolume, a_clip, a_cb, a_fDelay, a_objArg);
	}

	public void StopBGM()
	{
		BGM.Stop();
	}

	public void StopVoice()
	{
		Voice.Stop();
	}

	public void StopEffect()
	{
		Effect.Stop();
	}

	public void PlayMainBGM()
	{
		PlayBGM(LoadClip("main_bgm"));
	}

	public void PlayLogoSound(CallbackFunc a_cb)
	{
		PlayEffect(LoadClip("logo"), a_cb);
	}

	public void PlayIntroSound(CallbackFunc a_cb = null)
	{
		PlayVoice(LoadClip("intro"), a_cb);
	}

	public void PlayDressEffect()
	{
		PlayEffect(LoadClip("dress"));
	}

	// a_nHero : 0 ~ HERO_COUNT-1, -1 이면 임의의 히로인
	public void PlayLobbyVoice(int a_nHero)
	{
		if (a_nHero < 0)
		{
			// Integer Random.Range excludes the maximum, giving 0 to HERO_COUNT-1; clip names are
			// 1-based, so hero 0 loads lobby_voice_1.
			a_nHero = Random.Range(0, DataManager.HERO_COUNT);
		}
		PlayVoice(LoadClip("lobby_voice_" + (a_nHero + 1)));
	}

	public void PlayTouchVoice(int a_nHero)
	{
		PlayVoice(LoadClip("touch_voice_" + (a_nHero + 1)));
	}

	public void PlayLovePoint10Effect()
	{
		PlayEffect(LoadClip("lovepoint10"));
	}

	public void PlayRecvGoldEffect()
	{
		PlayEffect(LoadClip("recv_gold"));
	}

	public void PlayNeedGoldEffect()
	{
		PlayEffect(LoadClip("need_gold"));
	}

	public void PlayRivalEffect()
	{
		PlayEffect(LoadClip("rival"));
	}

	public void PlaySubStoryEffect()
	{
		PlayEffect(LoadClip("substory"));
	}

	private AudioClip LoadClip(string a_strName)
	{
		// Returns null when no clip exists at that path; Play then only sets the volume.
		return Resources.Load("Sounds/" + a_strName, typeof(AudioClip)) as AudioClip;
	}

	private void Play(AudioSource a_source, float a_fVolume, AudioClip a_clip, CallbackFunc a_cb, float a_fDelay, object a_objArg)
	{
		if (DEBUG_MODE)
		{
			Debug.Log("SoundManager.Play => " + (a_clip == null ? "null" : a_clip.name));
		}

		a_source.volume = a_fVolume;
		// With a null clip, the source keeps its previous clip and does not restart it.
		if (a_clip != null)
		{
			a_source.clip = a_clip;
			a_source.Play();
		}

		// 재생이 끝나면 (길이 + 지연 시간 후) 콜백
		if (a_cb != null)
		{
			// The wait is based on clip length, not on when playback stops, so Stop calls neither
			// cancel nor advance the callback; if this object is destroyed first, the coroutine
			// ends and the callback never runs.
			StartCoroutine(OnPlayEnd(a_clip == null ? 0f : a_clip.length, a_cb, a_fDelay, a_objArg));
		}
	}

	private IEnumerator OnPlayEnd(float a_fLength, CallbackFunc a_cb, float a_fDelay, object a_objArg)
	{
		// WaitForSeconds is scaled by Time.timeScale.
		yield return new WaitForSeconds(a_fLength + a_fDelay);

		a_cb(a_objArg);
	}
}
