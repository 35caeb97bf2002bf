/*
 * Plays randomly chosen voice-over clips for game events through a single AudioSource that Start
 * adds to this object. Start loads each clip category from its Resources folder and then runs the
 * introduction coroutine. The criminal event methods first pass a chance roll. No clip starts
 * while another is still playing, and the game-over line interrupts whatever is playing and plays
 * only once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour {

	public bool isPlayingIntroduction = false;

	private AudioSource VoiceOver;

	Object[] VO_Intro,VO_CrimEscape,VO_AngryCars,VO_CrimAppearance,VO_CrimCapture,VO_GameOver;

	//Volumes of things
	public float voiceOverVolume = 1.0f;

	//Percent For Playing Things
	public float percentForVoiceOver = 50;

	private bool isGameOver = false;

	void Start () 
	{
		//Create the audio sources
		VoiceOver = gameObject.AddComponent<AudioSource>();

		//Set volumes
		VoiceOver.volume = voiceOverVolume;



		//Load the clips into memory
		VO_Intro = Resources.LoadAll("Sound/VoiceOver/Introduction");
		VO_CrimEscape = Resources.LoadAll("Sound/VoiceOver/CrimEscape");
		VO_AngryCars = Resources.LoadAll("Sound/VoiceOver/AngryCars");
		VO_CrimAppearance = Resources.LoadAll("Sound/VoiceOver/CrimAppearance");
		VO_CrimCapture = Resources.LoadAll("Sound/VoiceOver/CrimCapture");
		VO_GameOver = Resources.LoadAll("Sound/VoiceOver/GameOver");

		StartCoroutine(PlayIntroduction());
	}

	void Update ()
	{
	}


	private bool CanPlayVoice ()
	{
		bool returnVal = false;
		// Range(0,100) gives 0 to 99, so with 50 the check passes for 0 to 49, which is 50 of 100
		// rolls.
		int roll = Random.Range(0,100);

		// A value of 0 or below never passes, and 100 or above always passes.
		if(roll < percentForVoiceOver)
		{
			returnVal = true;
		}

		return returnVal;
	}

	public void PlayRandomClipFromFile(Object[] clips,AudioSource source)
	{
		if(!source.isPlaying)
		{

			if(clips.Length > 0)
			{
				int rnd = Random.Range(0,clips.Length);

				source.clip = (AudioClip) clips[rnd];
				source.Play();
			}
		}
	}

	/// <summary>
	/// Returns true only when the source was idle and at least one clip exists, so the caller
	/// learns whether a clip actually started.
	/// </summary>
	public bool PlayRandomClipFromFile(Object[] clips,AudioSource source,bool wantToKnowIfSoundPlayed)
	{
		bool isPlaying = false;
		if(!source.isPlaying)
		{
			
			if(clips.Length > 0)
			{
				int rnd = Random.Range(0,clips.Length);
				
				source.clip = (AudioClip) clips[rnd];
				source.Play();
				isPlaying = true;
			}
		}
		return isPlaying;
	}
	

	/// <summary>
	/// Plays the clip without assigning it to source.clip.
	/// </summary>
	public void PlayRandomClipFromFileOneShot(Object[] clips,AudioSource source)
	{
		if(!source.isPlaying)
		{
			if(clips.Length > 0)
			{
				int rnd = Random.Range(0,clips.Length);
				
				source.PlayOneShot((AudioClip) clips[rnd]);
			}
		}
	}


	public void PlayCriminalCaptured()
	{
		if(CanPlayVoice())
		{
			PlayRandomClipFromFile(VO_CrimCapture,VoiceOver);
		}
	}



	public void PlayCriminalAppearance()
	{
		if(CanPlayVoice())
		{
			PlayRandomClipFromFile(VO_CrimAppearance,VoiceOver);
		}
	}

	public void PlayCriminalEscape()
	{

		if(CanPlayVoice())
		{
			PlayRandomClipFromFile(VO_CrimEscape,VoiceOver);
		}
	}
	
	/// <summary>
	/// If no intro clips loaded, nothing plays, the loop is skipped, and the flag clears in the
	/// same frame.
	/// </summary>
	public IEnumerator PlayIntroduction()
	{
		isPlayingIntroduction = true;

		PlayRandomClipFromFile(VO_Intro,VoiceOver);
		
		while(VoiceOver.isPlaying)
		{
			yield return null;
		}

		isPlayingIntroduction = false;

	}

	public bool PlayAngryCarsWarning()
	{
		// Skips the chance roll, so the result reports only whether the source was free and clips
		// exist.
		return PlayRandomClipFromFile(VO_AngryCars,VoiceOver,true);
	}

	public void PlayGameOver()
	{
		if(!isGameOver)
		{
			// Stopping first lets the idle check pass even mid-clip; the flag then turns later
			// calls into no-ops.
			VoiceOver.Stop();
			PlayRandomClipFromFile(VO_GameOver,VoiceOver);
			isGameOver = true;
		}
	}
}
