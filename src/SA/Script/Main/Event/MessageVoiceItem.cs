/*
 * Plays a chat message's voice clip through the shared voice AudioSource. The play button toggles
 * between playing and pausing by replacing its only click listener on every call. A paused clip
 * resumes from where it stopped, and any other play restarts from zero.
 */
using UnityEngine;

using UnityEngine.UI;

public class MessageVoiceItem : MonoBehaviour
{
	private KaTalkMessage message;
	
	public Slider Voiceslider;
	
	public Text Namelabel;
	
	AudioSource audio;
	bool isPause = false;
	float time = 0;
	
	public GameObject PlayBtn;
	public GameObject PauseBtn;
	


	// Use this for initialization
	void Start () {
	    
    }
    
    // Update is called once per frame
    void Update () {

	}
	
	private void SetVoice(KaTalkMessage a_message)
	{
		message = a_message;
		
		Namelabel.text = a_message.strName;
		
		message.url = "voice_b630";
		
	}
	
	/// <summary>
	/// After this call the same button calls Pause. isPause decides whether to resume the shared
	/// source or to load the clip again and reset the slider and timer.
	/// </summary>
	public void Play()
	{
		PlayBtn.GetComponent<Button>().onClick.RemoveAllListeners();
		PlayBtn.GetComponent<Button>().onClick.AddListener(() =>
		{
			Pause();
		});
		if (isPause == true)
		{
			isPause = false;
			SoundManager.current.Voice.UnPause();
		}
		else
		{
			time = 0;
			Voiceslider.value = 0;
			ResManager.shared().PlayAudioClipVoice("voice_b630");
			// The clip is loaded through ResManager and then read back from SoundManager's Voice
			// source, so playback only starts when that source and its clip are both set.
			audio = SoundManager.current.Voice;
			if(audio != null && audio.clip != null)
			{
				Debug.Log("audio.time : "+audio.clip.length);
				audio.Play();
			}
		}
	}
	
	/// <summary>
	/// Swaps the button back to Play and sets isPause, so the next press resumes the clip instead
	/// of restarting it.
	/// </summary>
	public void Pause()
	{
		
		PlayBtn.GetComponent<Button>().onClick.RemoveAllListeners();
		PlayBtn.GetComponent<Button>().onClick.AddListener(() =>
		{
			Play();
		});
		
		SoundManager.current.Voice.Pause();
		
		isPause = true;
	}
	
	public void BuyVoice()
	{
	}
	
}
